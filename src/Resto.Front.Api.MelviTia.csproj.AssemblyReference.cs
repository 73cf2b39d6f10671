[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.133.12845")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly {
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "1.0.47.34882";
    internal const string AssemblyInformationalVersion = "1.0.47+8842d56c20";
    internal const string AssemblyName = "Resto.Front.Api.MelviTia";
    internal const string AssemblyTitle = "Resto.Front.Api.MelviTia";
    internal const string AssemblyVersion = "1.0.47.34882";
    internal const string GitCommitId = "8842d56c200b88d6102a2a724dbe48bee4402e1e";
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = true;
    internal const string RootNamespace = "Resto.Front.Api.MelviTia";
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638840368100000000, System.DateTimeKind.Utc);
}
