using GarleNia.Model.Environments.Configs;
using System;

namespace GarleNia.Model.Environments.Types
{
    /// <summary>
    /// Entidad que define un tipo de entorno en la aplicación
    /// </summary> 
    public class EnvironmentType 
    {
        /// <summary>
        /// May be null, since only typeName is validated; NewOnPremisesConfig would then throw
        /// NullReferenceException.
        /// </summary>
        private Func<string, EnvironmentConfig> _envConfigFactory;

        /// <summary>
        /// Constructor para un tipo de entorno. Este constructor se utiliza para generar un nuevo 
        /// tipo de entorno utilizando el nombre del tipo y la fábrica de configuraciones.
        /// </summary>
        /// <param name="typeName">Tipo de entorno</param>
        /// <param name="envConfigFactory">Fábrica de configuraciones de entorno.</param>
        internal EnvironmentType(
            string typeName,
            Func<string, EnvironmentConfig> envConfigFactory)
        {
            // Validaciones
            if (typeName == null) throw new ArgumentNullException("typeName");

            // Guardar variables entrantes
            _envConfigFactory = envConfigFactory;

            // Guardar el tipo de entorno.
            Type = typeName;
        }

        /// <summary>
        /// Propiedad que devuelve el tipo de entorno declarado.
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// Método para recibir una configuración on premises.
        /// </summary>
        /// <returns>Devuelve la configuración generada.</returns>
        public EnvironmentConfig NewOnPremisesConfig()
        {
            // Each call builds a new config with a fresh Guid Id; nothing is stored until Save is
            // called on it.
            return _envConfigFactory(Type);
        }
    }
}
