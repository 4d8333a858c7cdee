using GaltaNorEndPointCore.Domain.BusinessTasks.Settings;
using GaltaNorEndPointCore.Domain.Repositories.Environments;
using GaltaNorUtilitiesCommon.Model;
using System;
using System.Collections.Generic;

namespace GarleNia.Model.Environments.Configs
{
    /// <summary>
    /// Entidad que representa al conjunto de configuraciones de entorno disponibles.
    /// </summary>
    public class EnvironmentConfigs : ConfigItems<EnvironmentConfig>
    {
        /// <summary>
        /// Atributo de repositorio de configuraciones.
        /// </summary>
        private IEnvironmentConfigRepository _configRepository;

        /// <summary>
        /// Fábrica de configuraciones a partir del tipo de entorno.
        /// </summary>
        private Func<string, EnvironmentConfig> _buildConfigFromType;

        /// <summary>
        /// Constructor para un environmentConfigs.
        /// </summary>
        /// <param name="configRepository">Base de datos de configuraciones a utilizar.</param>
        /// <param name="buildConfigFromType">Fábrica de configuraciones a partir del tipo de entorno.</param>
        internal EnvironmentConfigs(IEnvironmentConfigRepository configRepository,
            Func<string, EnvironmentConfig> buildConfigFromType)
        {
            // Stored as given; a null repository only fails when the configs are enumerated.
            _configRepository = configRepository;
            _buildConfigFromType = buildConfigFromType;
        }

        /// <summary>
        /// Método para generar una nueva configuración
        /// </summary>
        /// <param name="environmentType">Entorno con el que tratara la configuración.</param>
        /// <returns>Devuelve la configuración generada.</returns>
        public EnvironmentConfig New(string environmentType)
        {
            // The type is not checked here; an unknown value fails only when Config is read, on
            // Save or direct access.
            return _buildConfigFromType(environmentType);
        }

        /// <summary>
        /// Método para recuperar un enumerador de configuraciones.
        /// </summary>
        /// <returns>Enumerador de EnvironmentConfig</returns>
        public override IEnumerator<EnvironmentConfig> GetEnumerator()
        {
            // Recuperar todas las configuraciones en base de datos.
            foreach (var env in _configRepository.All())
            {
                // Each stored entry becomes a new, detached EnvironmentConfig; changes persist
                // only after its Save is called.
                var config = _buildConfigFromType(env.EnvironmentType);
                // Overwrites the Guid created by the factory with the stored SettingsId, so Save
                // and Remove act on the stored row.
                config.FromOnPremisesEnvironmentSettings(env);
                // Lazy iteration: the repository is read when enumeration starts, and an invalid
                // entry throws midway through it.
                yield return config;
            }
        }
    }
}
