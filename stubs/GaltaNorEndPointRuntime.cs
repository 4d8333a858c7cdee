// Stand-in for the GaltaNor framework's endpoint runtime context, which can't be had.
using Autofac;
using GaltaNorEndPointCore.Domain;
using GaltaNorEndPointCore.Domain.Repositories.Environments;
using GaltaNorEndPointCore.Infrastructure;
using System;
using System.Linq;

namespace GaltaNorEndPointRuntime.ApplicationServices
{
    /// <summary>
    /// Contexto Autofac con los servicios del runtime y los registros del componente.
    /// </summary>
    public class EndPointConfigContextService
    {
        private readonly IContainer _container;

        /// <summary>
        /// Construye el contenedor con los servicios del runtime y luego los del llamador.
        /// </summary>
        public EndPointConfigContextService(Action<ContainerBuilder> configure)
        {
            var builder = new ContainerBuilder();
            builder.RegisterType<EndPointRuntimeSettings>().AsSelf().SingleInstance();
            builder.RegisterType<InMemoryEnvironmentConfigRepository>().As<IEnvironmentConfigRepository>().SingleInstance();
            builder.RegisterType<EnvironmentInstanceService>().As<IEnvironmentInstanceService>().SingleInstance();
            configure(builder);
            _container = builder.Build();
        }

        /// <summary>
        /// Resuelve T; cada valor va al parámetro del constructor en su posición.
        /// </summary>
        public T GetObject<T>(params object[] parameters)
        {
            return _container.Resolve<T>(parameters.Select((value, position) => new PositionalParameter(position, value)));
        }

        /// <summary>
        /// Ejecuta la acción dentro de un nuevo ámbito de vida.
        /// </summary>
        public void DoLifetimeJob(Action job)
        {
            using (_container.BeginLifetimeScope())
            {
                job();
            }
        }
    }
}
