// Stand-in for the GaltaNor framework's endpoint core (settings, repository and the runtime's
// environment plug-ins), which can't be had.
using GaltaNorEndPointCore.Domain.BusinessTasks.Settings;
using GaltaNorFramework.Domain.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace GaltaNorEndPointCore.Domain
{
    /// <summary>
    /// Configuración del runtime del endpoint.
    /// </summary>
    public class EndPointRuntimeSettings
    {
        /// <summary>
        /// Crea el identificador y el par de claves rsa del endpoint.
        /// </summary>
        public EndPointRuntimeSettings()
        {
            EndPointIdentifier = Guid.NewGuid().ToString();
            using (var rsa = RSA.Create())
            {
                EndPointCertificate = rsa.ToXmlString(false);
                EndPointPrivateCertificate = rsa.ToXmlString(true);
            }
        }

        /// <summary>
        /// Identificador único del endpoint.
        /// </summary>
        public string EndPointIdentifier { get; private set; }

        /// <summary>
        /// Clave pública rsa en XML.
        /// </summary>
        public string EndPointCertificate { get; private set; }

        /// <summary>
        /// Clave privada rsa en XML.
        /// </summary>
        public string EndPointPrivateCertificate { get; private set; }

        /// <summary>
        /// Usuario de mensajería.
        /// </summary>
        public string MessagingEndPointUserName { get; set; }

        /// <summary>
        /// Password de mensajería.
        /// </summary>
        public string MessagingEndPointUserPassword { get; set; }

        /// <summary>
        /// Host de mensajería.
        /// </summary>
        public string MessagingEndPointHost { get; set; }

        /// <summary>
        /// Puerto de mensajería.
        /// </summary>
        public int MessagingEndPointPort { get; set; }
    }
}

namespace GaltaNorEndPointCore.Domain.BusinessTasks.Settings
{
    /// <summary>
    /// Configuración de entorno on premises guardada.
    /// </summary>
    public class OnPremisesEnvironmentSettings
    {
        /// <summary>
        /// Crea una configuración de entorno.
        /// </summary>
        public OnPremisesEnvironmentSettings(string settingsId, string displayName, string environmentType, string settings, string description)
        {
            SettingsId = settingsId;
            DisplayName = displayName;
            EnvironmentType = environmentType;
            Settings = settings;
            Description = description;
        }

        /// <summary>
        /// Identificador de la configuración.
        /// </summary>
        public string SettingsId { get; private set; }

        /// <summary>
        /// Nombre visible.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Tipo de entorno.
        /// </summary>
        public string EnvironmentType { get; private set; }

        /// <summary>
        /// Configuración en XML.
        /// </summary>
        public string Settings { get; private set; }

        /// <summary>
        /// Descripción.
        /// </summary>
        public string Description { get; private set; }
    }
}

namespace GaltaNorEndPointCore.Domain.Repositories.Environments
{
    /// <summary>
    /// Repositorio de configuraciones de entorno.
    /// </summary>
    public interface IEnvironmentConfigRepository
    {
        /// <summary>
        /// Todas las configuraciones.
        /// </summary>
        IEnumerable<OnPremisesEnvironmentSettings> All();

        /// <summary>
        /// Busca una configuración; null si no existe.
        /// </summary>
        OnPremisesEnvironmentSettings Find(string id);

        /// <summary>
        /// Agrega o reemplaza una configuración.
        /// </summary>
        void Save(OnPremisesEnvironmentSettings settings);

        /// <summary>
        /// Elimina una configuración.
        /// </summary>
        void Remove(string id);
    }

    /// <summary>
    /// Repositorio de configuraciones en memoria.
    /// </summary>
    public class InMemoryEnvironmentConfigRepository : IEnvironmentConfigRepository
    {
        private readonly List<OnPremisesEnvironmentSettings> _items = new List<OnPremisesEnvironmentSettings>();

        /// <summary>
        /// Todas las configuraciones.
        /// </summary>
        public IEnumerable<OnPremisesEnvironmentSettings> All()
        {
            return _items.ToList();
        }

        /// <summary>
        /// Busca una configuración; null si no existe.
        /// </summary>
        public OnPremisesEnvironmentSettings Find(string id)
        {
            return _items.FirstOrDefault(s => s.SettingsId == id);
        }

        /// <summary>
        /// Agrega o reemplaza una configuración.
        /// </summary>
        public void Save(OnPremisesEnvironmentSettings settings)
        {
            var index = _items.FindIndex(s => s.SettingsId == settings.SettingsId);
            if (index < 0)
            {
                _items.Add(settings);
            }
            else
            {
                _items[index] = settings;
            }
        }

        /// <summary>
        /// Elimina una configuración.
        /// </summary>
        public void Remove(string id)
        {
            _items.RemoveAll(s => s.SettingsId == id);
        }
    }
}

namespace GaltaNorEndPointCore.Infrastructure
{
    /// <summary>
    /// Servicio de instancias de entornos del runtime.
    /// </summary>
    public interface IEnvironmentInstanceService
    {
        /// <summary>
        /// Nombres de los tipos de entorno.
        /// </summary>
        IEnumerable<string> GetEnvironmentTypes();

        /// <summary>
        /// Fábrica del tipo de entorno.
        /// </summary>
        EnvironmentFactory GetEnvironmentFactory(string type);
    }

    /// <summary>
    /// Fábrica de configuradores para un tipo de entorno.
    /// </summary>
    public class EnvironmentFactory
    {
        private readonly string _type;

        /// <summary>
        /// Crea la fábrica del tipo de entorno.
        /// </summary>
        public EnvironmentFactory(string type)
        {
            _type = type;
        }

        /// <summary>
        /// Nuevo configurador on premises.
        /// </summary>
        public IConfigurationBuilder OnPremisesConfigBuilder()
        {
            return new XmlConfigurationBuilder(_type);
        }
    }

    /// <summary>
    /// Plug-ins de entorno del runtime: un conjunto fijo de tipos.
    /// </summary>
    public class EnvironmentInstanceService : IEnvironmentInstanceService
    {
        private readonly Dictionary<string, EnvironmentFactory> _factories =
            new[] { "SQL", "FILE" }.ToDictionary(t => t, t => new EnvironmentFactory(t), StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Nombres de los tipos de entorno.
        /// </summary>
        public IEnumerable<string> GetEnvironmentTypes()
        {
            return _factories.Keys;
        }

        /// <summary>
        /// Fábrica del tipo de entorno.
        /// </summary>
        public EnvironmentFactory GetEnvironmentFactory(string type)
        {
            return _factories[type];
        }
    }
}
