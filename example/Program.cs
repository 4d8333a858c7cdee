/*
 * Drives an EndPointConfig from the command line. The first argument is the registration token.
 * Later arguments are sorted into name=value properties and TYPE:NAME environment configs. Each
 * job then runs in order as its own Step and prints its result, ending with the saved config list
 * before and after one removal. Because each Step catches its own exception, a failing job prints
 * an error and the later jobs still run.
 */
using GarleNia.ApplicationServices;
using System;
using System.Linq;

namespace GarleNia.Example
{
    /// <summary>
    /// Ejemplo que hace la parte del host: cada trabajo de EndPointConfig desde la línea de comandos.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Punto de entrada: TOKEN [name=value ...] [TYPE:NAME ...].
        /// </summary>
        public static void Main(string[] args)
        {
            var config = new EndPointConfig();
            // With no arguments the token is null. It is still passed to RegisterToken, and any
            // exception from that call is only printed.
            var token = args.Length > 0 ? args[0] : null;
            // A split count of 2 keeps any later '=' in the value, so "url=a=b" gives name "url"
            // and value "a=b".
            var properties = args.Skip(1).Where(a => a.Contains('=')).Select(a => a.Split('=', 2)).ToList();
            // An argument containing '=' is always a property even if it also has ':', and
            // arguments with neither are ignored. For example, "SQL:main:x" gives type "SQL" and
            // name "main:x".
            var configs = args.Skip(1).Where(a => !a.Contains('=') && a.Contains(':')).Select(a => a.Split(':', 2)).ToList();

            Step(() => Console.WriteLine("EndPointId: " + config.EndPointId + "; EndPointCertificate: " + config.EndPointCertificate +
                "; IsEndPointRegistrationRequired: " + config.IsEndPointRegistrationRequired));
            Step(() =>
            {
                config.RegisterToken(token, null);
                Console.WriteLine("RegisterToken: MessagingEndPointUserName: " + config.MessagingEndPointUserName +
                    "; IsEndPointRegistrationRequired: " + config.IsEndPointRegistrationRequired);
            });
            foreach (var property in properties)
            {
                Step(() =>
                {
                    config.RegisterProperty(property[0], property[1]);
                    Console.WriteLine("RegisterProperty " + property[0] + ": " + config.GetRegisteredProperty(property[0]));
                });
            }
            Step(() => Console.WriteLine("Types: " + string.Join(", ", config.Environments.Types.Select(t => t.Type))));
            foreach (var typeAndName in configs)
            {
                Step(() =>
                {
                    var environmentConfig = config.Environments.Configs.New(typeAndName[0]);
                    environmentConfig.Name = typeAndName[1];
                    environmentConfig.Save();
                    Console.WriteLine("Saved " + typeAndName[0] + ":" + typeAndName[1] + " as " + environmentConfig.Id);
                });
            }
            Step(() => PrintConfigs(config));
            Step(() =>
            {
                // Enumerable.First throws on an empty sequence, so with no saved configs this step
                // prints an error and removes nothing.
                var first = config.Environments.Configs.First();
                first.Remove();
                Console.WriteLine("Removed " + first.Id);
                PrintConfigs(config);
            });
        }

        /// <summary>
        /// Ejecuta un paso; si falla, imprime el mensaje y sigue.
        /// </summary>
        private static void Step(Action step)
        {
            // Catching every exception here is what lets one failed job print "Error: ..." without
            // stopping Main.
            try
            {
                step();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
            }
        }

        /// <summary>
        /// Imprime cada configuración de entorno guardada.
        /// </summary>
        private static void PrintConfigs(EndPointConfig config)
        {
            Console.WriteLine("Configs: " + config.Environments.Configs.Count());
            foreach (var environmentConfig in config.Environments.Configs)
            {
                Console.WriteLine("  " + environmentConfig.Id + " " + environmentConfig.Type + " " + environmentConfig.Name + " " +
                    environmentConfig.Config.ToXml());
            }
        }
    }
}
