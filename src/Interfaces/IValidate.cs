/*
 * Validation checks; the two with out parameters report their reason through error.
 */
namespace Resto.Front.Api.MelviTia.Interfaces
{
    internal interface IValidate
    {
        bool CanWorkOnTerminal(out string error);
        bool ValidConfig(out string error);
        bool IsLicenseValid();
    }
}
