// Stand-in for the Resto Front POS host program, which cannot be had here. It loads the MelviTia
// plug-in as the host does (with the plug-in's own dll.config as its configuration), sets
// PluginContext with the stand-in services of stubs/Resto.Front.Api, and plays a scenario file:
// each step raises one host notification with the order as it stands at that step.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.StandIn;

namespace FrontHost
{
    public static class Program
    {
        private const string PluginConfigFile = "Resto.Front.Api.MelviTia.dll.config";

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono FrontHost.exe SCENARIO.json");
                return 2;
            }
            if (AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                // The plug-in runs in a domain whose configuration file is its own dll.config.
                var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                var setup = new AppDomainSetup
                {
                    ApplicationBase = baseDirectory,
                    ConfigurationFile = Path.Combine(baseDirectory, PluginConfigFile)
                };
                // Mono's settings provider reads application settings from the entry program's
                // config rather than the domain's, so there the dll.config is copied to it.
                if (Type.GetType("Mono.Runtime") != null)
                    File.Copy(setup.ConfigurationFile, typeof(Program).Assembly.Location + ".config", true);
                var domain = AppDomain.CreateDomain("Resto.Front.Api.MelviTia", null, setup);
                return domain.ExecuteAssembly(typeof(Program).Assembly.Location, new[] { Path.GetFullPath(args[0]) });
            }
            return Play(JObject.Parse(File.ReadAllText(args[0])));
        }

        private static int Play(JObject scenario)
        {
            var terminal = (JObject)scenario["terminal"];
            var culture = CultureOrNull((string)terminal["culture"]) ?? CultureInfo.InvariantCulture;
            var operations = new OperationService(
                new HostTerminal { Id = (Guid)terminal["id"] },
                new HostTerminalSettings { IsMainTerminal = (bool?)terminal["isMainTerminal"] ?? false, Culture = culture, UICulture = culture });
            var notifications = new NotificationService();
            var products = LoadMenu((JObject)scenario["menu"], operations);
            PluginContext.Initialize(new ConsoleLog(), operations, notifications, new PluginIntegrationService());

            Console.WriteLine($"Host: loading the plug-in with {AppDomain.CurrentDomain.SetupInformation.ConfigurationFile}");
            var plugin = new Resto.Front.Api.MelviTia.MelviTia();
            if (PluginContext.IsShutDown)
            {
                Console.WriteLine("Host: the plug-in shut itself down; it is unloaded and no step is played");
                plugin.Dispose();
                return 1;
            }

            var number = 0;
            foreach (JObject step in scenario["steps"])
            {
                number++;
                var notification = (string)step["notification"];
                if (step["order"] is JObject orderJson)
                {
                    operations.SetOrder(LoadOrder(orderJson, products));
                }
                var orderId = (Guid?)step["orderId"] ?? (Guid?)step["order"]?["id"] ?? Guid.Empty;
                var order = operations.TryGetOrderById(orderId);
                Console.WriteLine($"Host: step {number}: {notification} {(orderId == Guid.Empty ? "" : "for order " + orderId)}");
                switch (notification)
                {
                    case "OrderChanged":
                        notifications.RaiseOrderChanged(order);
                        break;
                    case "NavigatingToPaymentScreen":
                        notifications.RaiseNavigatingToPaymentScreen(order);
                        break;
                    case "PaymentScreenUpdated":
                        notifications.RaisePaymentScreenUpdated(orderId);
                        break;
                    case "ServiceChequePrinted":
                        notifications.RaiseServiceChequePrinted(order);
                        break;
                    case "CurrentCultureChanged":
                        notifications.RaiseCurrentCultureChanged(CultureOrNull((string)step["culture"]), CultureOrNull((string)step["uiCulture"]));
                        Console.WriteLine($"Host: culture is now {CultureInfo.CurrentCulture.Name}, UI culture {CultureInfo.CurrentUICulture.Name}");
                        break;
                    default:
                        throw new InvalidDataException($"step {number}: unknown notification '{notification}'");
                }
            }

            Console.WriteLine("Host: unloading the plug-in");
            plugin.Dispose();
            return 0;
        }

        private static CultureInfo CultureOrNull(string name) => name == null ? null : new CultureInfo(name);

        /// <summary>Registers the product groups and modifier groups; returns the products by number.</summary>
        private static Dictionary<string, IProduct> LoadMenu(JObject menu, OperationService operations)
        {
            var products = new Dictionary<string, IProduct>();
            var groups = new Dictionary<string, IProductGroup>();
            foreach (JObject groupJson in menu["groups"])
            {
                var group = new MenuGroup { Number = (string)groupJson["number"] };
                var groupProducts = groupJson["products"].Select(p => new MenuProduct
                {
                    Id = (Guid?)p["id"] ?? Guid.NewGuid(),
                    Number = (string)p["number"],
                    Name = (string)p["name"],
                    FullName = (string)p["fullName"],
                    Price = (decimal)p["price"],
                    Type = (ProductType)Enum.Parse(typeof(ProductType), (string)p["type"] ?? "Goods", true)
                }).ToList();
                groupProducts.ForEach(p => products.Add(p.Number, p));
                groups.Add(group.Number, group);
                operations.AddProductGroup(group, groupProducts);
            }
            foreach (JObject modifierGroup in menu["modifierGroups"] ?? new JArray())
            {
                operations.AddGroupModifier(new ModifierGroup
                {
                    ProductGroup = groups[(string)modifierGroup["group"]],
                    Items = modifierGroup["products"].Select(p => (IChildModifier)new ModifierChoice { Product = products[(string)p] }).ToList()
                });
            }
            return products;
        }

        private static HostOrder LoadOrder(JObject o, Dictionary<string, IProduct> products)
        {
            return new HostOrder
            {
                Id = (Guid)o["id"],
                Number = (int)o["number"],
                Status = (OrderStatus)Enum.Parse(typeof(OrderStatus), (string)o["status"] ?? "New", true),
                OpenTime = (DateTime)o["openTime"],
                BillTime = (DateTime?)o["billTime"],
                CloseTime = (DateTime?)o["closeTime"],
                ResultSum = (decimal)o["resultSum"],
                FullSum = (decimal?)o["fullSum"] ?? (decimal)o["resultSum"],
                ProcessedPaymentsSum = (decimal?)o["processedPaymentsSum"] ?? 0,
                LastChangedTerminalId = (Guid?)o["lastChangedTerminalId"] ?? Guid.Empty,
                AppliedDiscounts = (o["discounts"] ?? new JArray()).Select(d => (IAppliedDiscountItem)new Discount { DiscountSum = (decimal)d }).ToList(),
                OrderType = new HostOrderType { OrderServiceType = (OrderServiceTypes)Enum.Parse(typeof(OrderServiceTypes), (string)o["orderType"] ?? "Common", true) },
                Tables = (o["tables"] ?? new JArray()).Select(t => (ITable)new HostTable { RestaurantSection = new RestaurantSection { Name = (string)t } }).ToList(),
                Items = (o["items"] ?? new JArray()).Select(i => LoadLine((JObject)i, products)).ToList(),
                Combos = (o["combos"] ?? new JArray()).Select(c => (IOrderCombo)new ComboLine
                {
                    Id = (Guid)c["id"],
                    Amount = (int)c["amount"],
                    Name = (string)c["name"],
                    Price = (decimal)c["price"],
                    OrderRootItemsByGroups = ((JObject)c["items"]).Properties().ToDictionary(p => Guid.Parse(p.Name), p => (Guid)p.Value)
                }).ToList()
            };
        }

        private static IOrderRootItem LoadLine(JObject line, Dictionary<string, IProduct> products)
        {
            var id = (Guid)line["id"];
            var deleted = (bool?)line["deleted"] ?? false;
            var product = products[(string)line["product"]];
            var amount = (decimal?)line["amount"] ?? 1;
            var resultSum = (decimal)line["resultSum"];
            var taxPercent = (decimal?)line["taxPercent"];
            var modifiers = (line["modifiers"] ?? new JArray()).Select(m => (IOrderModifierItem)new ModifierLine
            {
                Id = (Guid)m["id"],
                Product = products[(string)m["product"]],
                Amount = (decimal?)m["amount"] ?? 1,
                Cost = (decimal?)m["cost"] ?? (decimal)m["price"],
                Price = (decimal)m["price"],
                ResultSum = (decimal)m["resultSum"],
                TaxPercent = (decimal?)m["taxPercent"]
            }).ToList();
            switch ((string)line["kind"] ?? "product")
            {
                case "product":
                    return new ProductLine { Id = id, Deleted = deleted, Product = product, Amount = amount, ResultSum = resultSum, TaxPercent = taxPercent, AssignedModifiers = modifiers };
                case "compound":
                    return new CompoundLine
                    {
                        Id = id, Deleted = deleted, Amount = amount, CommonModifiers = modifiers,
                        PrimaryComponent = new CompoundComponent { Product = product, ResultSum = resultSum, TaxPercent = taxPercent }
                    };
                case "service":
                    return new ServiceLine { Id = id, Deleted = deleted, Service = product, ResultSum = resultSum, TaxPercent = taxPercent };
                default:
                    throw new InvalidDataException($"unknown line kind '{line["kind"]}'");
            }
        }
    }
}
