// Stand-in for the GaltaNor framework's registration client and the registration servers it
// reaches, which can't be had.
using GaltaNorRegistration.Domain;
using GaltaNorRegistration.Model.EndPointRegistration;
using GaltaNorRegistration.Model.PropertyRegistration;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace GaltaNorRegistration.Model.EndPointRegistration
{
    /// <summary>
    /// Solicitud de registro de endpoint.
    /// </summary>
    public class EndPointRegistrationRequest
    {
        /// <summary>
        /// Clave pública del endpoint.
        /// </summary>
        public string EndPointPublicCertificate { get; set; }

        /// <summary>
        /// Identificador del endpoint.
        /// </summary>
        public string EndPointId { get; set; }

        /// <summary>
        /// Versión del cliente.
        /// </summary>
        public Version ClientVersion { get; set; }

        /// <summary>
        /// Token de registro.
        /// </summary>
        public string Token { get; set; }
    }

    /// <summary>
    /// Respuesta de registro de endpoint.
    /// </summary>
    public class EndPointRegistrationResponse
    {
        /// <summary>
        /// Usuario de mensajería.
        /// </summary>
        public string MessagingUserName { get; set; }

        /// <summary>
        /// Password de mensajería.
        /// </summary>
        public string MessagingUserPassword { get; set; }

        /// <summary>
        /// Host de mensajería.
        /// </summary>
        public string MessagingHost { get; set; }

        /// <summary>
        /// Puerto de mensajería como texto.
        /// </summary>
        public string MessagingPort { get; set; }
    }
}

namespace GaltaNorRegistration.Model.PropertyRegistration
{
    /// <summary>
    /// Solicitud para guardar o leer propiedades del endpoint.
    /// </summary>
    public class PropertyRegistrationRequest
    {
        /// <summary>
        /// Modo de la solicitud.
        /// </summary>
        public enum RegistrationMode
        {
            SET,
            GET
        }

        /// <summary>
        /// Crea la solicitud.
        /// </summary>
        public PropertyRegistrationRequest(string endPointId, RegistrationMode mode, Dictionary<string, string> properties)
        {
            EndPointId = endPointId;
            Mode = mode;
            Properties = properties;
        }

        /// <summary>
        /// Identificador del endpoint.
        /// </summary>
        public string EndPointId { get; private set; }

        /// <summary>
        /// Modo de la solicitud.
        /// </summary>
        public RegistrationMode Mode { get; private set; }

        /// <summary>
        /// Propiedades a guardar o leer.
        /// </summary>
        public Dictionary<string, string> Properties { get; private set; }
    }

    /// <summary>
    /// Respuesta con las propiedades del endpoint.
    /// </summary>
    public class PropertyRegistrationResponse
    {
        /// <summary>
        /// Propiedades guardadas que se pidieron.
        /// </summary>
        public Dictionary<string, string> CustomerProperties { get; set; }
    }
}

namespace GaltaNorRegistration.Domain
{
    /// <summary>
    /// Datos de acceso a la mensajería para el registro de propiedades.
    /// </summary>
    public class PropertyRegistrationSettings
    {
        /// <summary>
        /// Crea los datos de acceso.
        /// </summary>
        public PropertyRegistrationSettings(string host, int port, string user, string password)
        {
            User = user;
        }

        /// <summary>
        /// Usuario de mensajería.
        /// </summary>
        public string User { get; private set; }
    }
}

namespace GaltaNorRegistration.ApplicationServices
{
    /// <summary>
    /// Servidor de registro de endpoints (sustituto local).
    /// </summary>
    public class EndPointRegistrationService
    {
        /// <summary>
        /// Crea el servicio para el token dado.
        /// </summary>
        public EndPointRegistrationService(string token)
        {
        }

        /// <summary>
        /// Registra el endpoint y devuelve sus datos de mensajería.
        /// </summary>
        public EndPointRegistrationResponse RegisterEndPoint(EndPointRegistrationRequest request)
        {
            if (string.IsNullOrWhiteSpace(request.Token))
            {
                throw new ArgumentException("registration token can't be null/blank");
            }

            return new EndPointRegistrationResponse()
            {
                MessagingUserName = "endpoint-" + request.EndPointId,
                MessagingUserPassword = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)),
                MessagingHost = "localhost",
                MessagingPort = "5672"
            };
        }
    }

    /// <summary>
    /// Servidor de registro de propiedades (sustituto local, un almacén por proceso).
    /// </summary>
    public class PropertyRegistrationService
    {
        private static readonly ConcurrentDictionary<(string, string), string> _store =
            new ConcurrentDictionary<(string, string), string>();

        private readonly PropertyRegistrationSettings _settings;

        /// <summary>
        /// Crea el servicio con los datos de mensajería.
        /// </summary>
        public PropertyRegistrationService(PropertyRegistrationSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Guarda (SET) o lee (GET) las propiedades del endpoint.
        /// </summary>
        public PropertyRegistrationResponse RegisterProperty(string userName, PropertyRegistrationRequest request)
        {
            if (string.IsNullOrEmpty(_settings.User))
            {
                throw new InvalidOperationException("endpoint not registered: no messaging user");
            }

            var response = new PropertyRegistrationResponse() { CustomerProperties = new Dictionary<string, string>() };
            foreach (var property in request.Properties)
            {
                var key = (request.EndPointId, property.Key);
                if (request.Mode == PropertyRegistrationRequest.RegistrationMode.SET)
                {
                    _store[key] = property.Value;
                }
                else if (_store.TryGetValue(key, out var value))
                {
                    response.CustomerProperties[property.Key] = value;
                }
            }
            return response;
        }
    }
}
