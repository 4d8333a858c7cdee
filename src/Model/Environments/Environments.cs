using Autofac;
using GarleNia.Model.Environments.Configs;
using GarleNia.Model.Environments.Types;
using GaltaNorEndPointCore.Domain.Repositories.Environments;
using GaltaNorEndPointCore.Infrastructure;
using GaltaNorEndPointRuntime.ApplicationServices;
using System.Reflection;

namespace GarleNia.Model.Environments
{
    /// <summary>
    /// Model para agrupar los servicios de entorno en un mismo lugar.
    /// </summary>
    public class Environments
    {
        /// <summary>
        /// Context built here is separate from the one in EndPointConfig; the instances passed to
        /// the constructor come from that outer context, not from this one.
        /// </summary>
        private EndPointConfigContextService _endPointConfigContext;

        /// <summary>
        /// Constructor de environments.
        /// </summary>
        /// <param name="types">Instancia de servicio de tipos de entorno.</param>
        /// <param name="configs">Instancia del servicio de configuraciones de entorno</param>
        internal Environments(
            EnvironmentTypes types, 
            EnvironmentConfigs configs)
        {
            {
                // Autofac init
                // Constantes.
                var publicAndInternalConstructor = BindingFlags.NonPublic | BindingFlags.Public |
                                       BindingFlags.Instance;

                // Se configura el servicio para integrar este componente a autofac.
                _endPointConfigContext = new EndPointConfigContextService(c =>
                {
                    // Clase Environments
                    c.RegisterType<EnvironmentTypes>()
                        .FindConstructorsWith(t => t.GetConstructors(publicAndInternalConstructor))
                        .AsSelf();
                    // Registered so Autofac can supply Func<string, EnvironmentType>; the string
                    // argument is matched to the typeName constructor parameter.
                    c.RegisterType<EnvironmentType>()
                        .FindConstructorsWith(t => t.GetConstructors(publicAndInternalConstructor))
                        .AsSelf();
                    // Non-public constructors must be scanned because every constructor of these
                    // classes is internal.
                    c.RegisterType<EnvironmentConfigs>()
                        .FindConstructorsWith(t => t.GetConstructors(publicAndInternalConstructor))
                        .AsSelf();
                    // Needed for the Func<string, EnvironmentConfig> factories; the string fills
                    // the type parameter on each call.
                    c.RegisterType<EnvironmentConfig>()
                        .FindConstructorsWith(t => t.GetConstructors(publicAndInternalConstructor))
                        .AsSelf();
                });
            }

            // Se solicitan al contexto los servicios de entorno.
            _endPointConfigContext.GetObject<IEnvironmentConfigRepository>();
            // Both results are discarded; the calls only force these services to resolve in this
            // context, so a registration failure surfaces here at construction.
            _endPointConfigContext.GetObject<IEnvironmentInstanceService>();

            // Guardar entidades injectadas.
            Types = types;
            // Types and Configs keep the injected instances, so the context created above is never
            // used by them.
            Configs = configs;
        }

        /// <summary>
        /// Propiedad para acceder a los tipos de environment.
        /// </summary>
        public EnvironmentTypes Types { get; private set; }

        /// <summary>
        /// Propiedad para acceder a los configs de environments.
        /// </summary>
        public EnvironmentConfigs Configs { get; private set; }

    }
}
