using GaltaNorEndPointCore.Domain.BusinessTasks.Settings;
using GaltaNorEndPointCore.Domain.Repositories.Environments;
using GaltaNorEndPointCore.Infrastructure;
using GaltaNorFramework.Domain.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarleNia.Model.Environments.Configs
{
    /// <summary>
    /// Entidad para representar a una configuración de entorno.
    /// </summary>
    public class EnvironmentConfig
    {
        /// <summary>
        /// Atributos de configuración dinámica.
        /// </summary>
        private readonly Lazy<IConfigurationBuilder> _configBuilder;

        /// <summary>
        /// Repositorio de configuraciones.
        /// </summary>
        private readonly IEnvironmentConfigRepository _configRepository;

        /// <summary>
        /// Atributo de identificador de configuración.
        /// </summary>
        private string _id;

        /// <summary>
        /// Constructor para una configuración.
        /// </summary>
        internal EnvironmentConfig(
            IEnvironmentInstanceService instanceService,
            IEnvironmentConfigRepository configRepository,
            string type)
        {
            // Crear identificador de configuración.
            Id = Guid.NewGuid().ToString("N");

            // Guardar tipo de configuración.
            Type = type;

            // Componente de configuración.
            _configRepository = configRepository;

            // Método para procesar la configuración del configBuilder
            _configBuilder = InitializeConfigBuilder(instanceService);
        }

        /// <summary>
        /// Método para inicializar el atributo de configuración.
        /// </summary>
        /// <param name="instanceService">Servicio de instancias de entornos.</param>
        /// <returns>Devuelve el configurador inicializado bajo demanda.</returns>
        private Lazy<IConfigurationBuilder> InitializeConfigBuilder(IEnvironmentInstanceService instanceService)
        {
            // Deferred so a config can be created or loaded before the type is checked; an unknown
            // type only fails when Config is first read.
            return new Lazy<IConfigurationBuilder>(() =>
            {
                // Buscar tipo de envirnment para su procesamiento.
                var existing = instanceService.GetEnvironmentTypes().Where(e => e.ToLower() == Type.ToLower()).FirstOrDefault();
                // Matching ignores case, e.g. "Sql" matches "SQL", but GetEnvironmentFactory below
                // receives Type exactly as stored.
                if (existing == null)
                {
                    // Lazy caches this exception, so every later read of Config on this instance
                    // throws it again.
                    throw new KeyNotFoundException("environment '" + Type + "' not found");
                }

                // Generar configurador on premise.
                return instanceService.GetEnvironmentFactory(Type).OnPremisesConfigBuilder();
            });
        }

        /// <summary>
        /// Propiedad para acceder y setear el atributo de identificador de configuración.
        /// </summary>
        public string Id
        {
            get { return _id; }
            // Null, empty or whitespace Ids are rejected, so every saved entity carries a
            // non-blank key.
            set { if (string.IsNullOrWhiteSpace(value)) throw new ArgumentException("ID can't be null/blank/white spae"); _id = value; }
        }

        /// <summary>
        /// Propiedad que devuelve el tipo de environment.
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// Propiedad que accede a la propiedad de NAME
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Propiedad que accede a la propiedad de DESCRIPTION
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Propiedad que accede al builder dinámico de configuraciones
        /// </summary>
        public IConfigurationBuilder Config { get { return _configBuilder.Value; } }

        /// <summary>
        /// Método para remover una configuración de la base de configuraciones.
        /// </summary>
        public void Remove()
        {
            // Remover identificador de configuración.
            _configRepository.Remove(Id);
        }

        /// <summary>
        /// Método para guardar estado sobre la base de configuraciones.
        /// </summary>
        public void Save()
        {
            // Buscar la configuración existente.
            _configRepository.Find(Id);

            // Generar entidad de configuración.
            var entity = ToOnPremisesEnvironmentSettings();

            // Guardar entidad.
            _configRepository.Save(entity);
        }

        /// <summary>
        /// Método interno para setear valores providos a través de una configuración de base de datos on premise.
        /// </summary>
        /// <param name="onPremises">Configuración a settear</param>
        internal void FromOnPremisesEnvironmentSettings(OnPremisesEnvironmentSettings onPremises)
        {
            // A blank SettingsId from storage throws here through the Id setter.
            Id = onPremises.SettingsId;
            Name = onPremises.DisplayName;
            Description = onPremises.Description;
            // Type must be set before Config is read, because the lazy builder resolves its
            // factory from Type on first access.
            Type = onPremises.EnvironmentType;
            // Config is first read here, so a stored type that no longer exists raises
            // KeyNotFoundException during enumeration.
            Config.FromXml(onPremises.Settings);
        }

        /// <summary>
        /// Método interno para generar una entidad de base de datos Environment on premise a partir de la configuración actual.
        /// </summary>
        /// <returns>Retorna la entidad generado.</returns>
        private OnPremisesEnvironmentSettings ToOnPremisesEnvironmentSettings()
        {
            // Reading Config forces the lazy builder; saving a config whose type is unknown throws
            // before the repository is called.
            return new OnPremisesEnvironmentSettings(Id, Name, Type, Config.ToXml(), Description);
        }
    }
}
