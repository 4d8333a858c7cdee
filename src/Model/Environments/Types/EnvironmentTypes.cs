using System;
using System.Collections.Generic;
using System.Linq;
using GaltaNorUtilitiesCommon.Model;
using GaltaNorEndPointCore.Infrastructure;

namespace GarleNia.Model.Environments.Types
{
    /// <summary>
    /// Entidad para representar los tipo de entorno que fueron procesados por el dll.
    /// </summary>
    public class EnvironmentTypes : ConfigItems<EnvironmentType>
    {
        /// <summary>
        /// Queried on every enumeration, so the list reflects the service at that moment and is not
        /// cached.
        /// </summary>
        private IEnvironmentInstanceService _instanceService;
        private Func<string, EnvironmentType> _environmentTypeFactory;

        /// <summary>
        /// Constructor de tipos de entorno.
        /// </summary>
        /// <param name="instanceService">Referencia al servicio de instancias de entornos.</param>
        /// <param name="environmentTypeFactory">Fábrica de tipos de entorno.</param>
        internal EnvironmentTypes(
            IEnvironmentInstanceService instanceService,
            Func<string, EnvironmentType> environmentTypeFactory)
        {
            _instanceService = instanceService;
            _environmentTypeFactory = environmentTypeFactory;
        }

        /// <summary>
        /// Recuperador de enumeradores.
        /// </summary>
        /// <returns>Enumerador de EnvironmentType</returns>
        public override IEnumerator<EnvironmentType> GetEnumerator()
        {
            // Each enumeration wraps every type name in a new EnvironmentType, so instances from
            // two passes are never the same objects.
            return _instanceService.GetEnvironmentTypes().Select(t => _environmentTypeFactory(t)).GetEnumerator();
        }
    }
}
