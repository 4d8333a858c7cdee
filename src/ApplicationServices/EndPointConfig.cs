using Autofac;
using GaltaNor.Infrastructure.Autofac;
using GarleNia.Model.Environments;
using GarleNia.Model.Environments.Configs;
using GarleNia.Model.Environments.Types;
using GaltaNorEndPointCore.Domain;
using GaltaNorEndPointRuntime.ApplicationServices;
using GaltaNorMessaging.InfrastructureServices.Security;
using GaltaNorRegistration.ApplicationServices;
using GaltaNorRegistration.Domain;
using GaltaNorRegistration.Model.EndPointRegistration;
using GaltaNorRegistration.Model.PropertyRegistration;
using System.Collections.Generic;
using System.Reflection;

namespace GarleNia.ApplicationServices
{
    /// <summary>
    /// Servicio para gestionar los aspectos de configuración del componente.
    /// </summary>
    public class EndPointConfig
    {
        /// <summary>
        /// Every GetObject call below resolves from this one container, configured once in the
        /// constructor.
        /// </summary>
        private EndPointConfigContextService _endPointConfigContext;

        /// <summary>
        /// Constructor de Servicio.
        /// </summary>
        public EndPointConfig()
        {
            // Se configura el servicio para integrar este componente a autofac.
            _endPointConfigContext = new EndPointConfigContextService(c =>
            {
                // Clase Environments
                c.RegisterType<EnvironmentTypes>().
                    AsSelf().
                    FindInternalConstructors();
                // FindInternalConstructors is needed because all Environments model constructors
                // are internal.
                c.RegisterType<EnvironmentType>().
                    AsSelf().
                    FindInternalConstructors();
                c.RegisterType<EnvironmentConfigs>().
                    AsSelf().
                    FindInternalConstructors();
                c.RegisterType<EnvironmentConfig>().
                    AsSelf().
                    FindInternalConstructors();
                // Resolving Environments builds EnvironmentTypes and EnvironmentConfigs through
                // the registrations above.
                c.RegisterType<Model.Environments.Environments>().
                    AsSelf().
                    FindInternalConstructors();
                // Registered AsSelf only, so callers must request the concrete types.
                c.RegisterType<EncryptDescryptService>().
                    AsSelf();
                c.RegisterType<EndPointRegistrationService>().
                    AsSelf();
                c.RegisterType<PropertyRegistrationService>().
                    AsSelf();
                // Messaging values are read from runtime settings at resolve time, so resolving
                // after RegisterToken picks up the saved credentials.
                c.RegisterType<PropertyRegistrationSettings>().
                    AsSelf().
                    WithParameter((p, c1) => p.Name == "host", (p, cc) => cc.Resolve<EndPointRuntimeSettings>().MessagingEndPointHost).
                    WithParameter((p, c1) => p.Name == "port", (p, cc) => cc.Resolve<EndPointRuntimeSettings>().MessagingEndPointPort).
                    WithParameter((p, c1) => p.Name == "user", (p, cc) => cc.Resolve<EndPointRuntimeSettings>().MessagingEndPointUserName).
                    WithParameter((p, c1) => p.Name == "password", (p, cc) => cc.Resolve<EndPointRuntimeSettings>().MessagingEndPointUserPassword);
            });

            // Generar entidad para acceder a las configuraciones de entorno.
            Environments = _endPointConfigContext.GetObject<Model.Environments.Environments>();
        }

        /// <summary>
        /// Método para recuperar el identificador único de EndPoint.
        /// </summary>
        public string EndPointId
        {
            // Each property getter resolves the runtime settings again rather than caching them.
            get { return GetEndPointRuntimeSettings().EndPointIdentifier; }
        }

        /// <summary>
        /// Recupera la clave publica rsa del end point.
        /// </summary>
        public string EndPointCertificate
        {
            // Public key sent to the registration service in RegisterToken.
            get { return GetEndPointRuntimeSettings().EndPointCertificate; }
        }

        /// <summary>
        /// Método para recuperar la clave privada rsa del end point.
        /// </summary>
        public string EndPointPrivateCertificate
        {
            // Exposes the private key to any caller of this class.
            get { return GetEndPointRuntimeSettings().EndPointPrivateCertificate; }
        }

        /// <summary>
        /// Recupera el servicio para los entornos.
        /// </summary>
        public Model.Environments.Environments Environments { get; private set; }

        /// <summary>
        /// Devuelve el username para acceder a la mensajería activa. 
        /// Si devuelve null, quiere decir que no fué configurado.
        /// </summary>
        public string MessagingEndPointUserName
        {
            // Null until RegisterToken has stored the value from the registration response.
            get { return GetEndPointRuntimeSettings().MessagingEndPointUserName; }
        }

        /// <summary>
        /// Devuelve el password para acceder a la mensajería activa. 
        /// Si devuelve null, quiere decir que no fué configurado.
        /// </summary>
        public string MessagingEndPointUserPassword
        {
            // Set together with the user name by RegisterToken.
            get { return GetEndPointRuntimeSettings().MessagingEndPointUserPassword; }
        }

        /// <summary>
        /// Bandera para saber si el endpoint está configurado o no.
        /// </summary>
        public bool IsEndPointRegistrationRequired
        {
            // Only the user name is checked; host, port and password are not.
            get
            {
                // Both null and empty count as unregistered.
                return string.IsNullOrEmpty(MessagingEndPointUserName);
            }
        }

        /// <summary>
        /// Método para gestionar el registro de un endpoint.
        /// </summary>
        /// <param name="token">Token de registro.</param>
        public void RegisterToken(string token, string externalApiToken)
        {
            // Consumir servicio de registro para componente.
            var regService = _endPointConfigContext.GetObject<EndPointRegistrationService>(token);
            // The token is trimmed for the request, but the untrimmed value is passed when
            // resolving the service.
            var response = regService.RegisterEndPoint(new EndPointRegistrationRequest()
            {
                EndPointPublicCertificate = GetEndPointRuntimeSettings().EndPointCertificate,
                EndPointId = GetEndPointRuntimeSettings().EndPointIdentifier,
                ClientVersion = GetType().Assembly.GetName().Version,
                Token = token?.Trim()
            });

            // int.Parse throws on a null or non-numeric port before any value is saved.
            var port = int.Parse(response.MessagingPort);
            // Guardar settings necesarios para el uso de mensajería del endpoint
            GetEndPointRuntimeSettings().MessagingEndPointUserName = response.MessagingUserName;
            // Written one at a time, after the port has been parsed.
            GetEndPointRuntimeSettings().MessagingEndPointUserPassword = response.MessagingUserPassword;
            // Host and port feed the PropertyRegistrationSettings parameters used by later
            // property calls.
            GetEndPointRuntimeSettings().MessagingEndPointHost = response.MessagingHost;
            GetEndPointRuntimeSettings().MessagingEndPointPort = port;
        }

        /// <summary>
        /// Método para registrar información adicional que será utilizada en el componente.
        /// </summary>
        public void RegisterProperty(string propertyName, string propertyValue)
        {
            // Requires prior registration; the messaging user name is sent as the caller identity.
            var runtimeSettings = GetEndPointRuntimeSettings();

            // Consumir servicio de registro para propiedad customizada.
            var propService = _endPointConfigContext.GetObject<PropertyRegistrationService>();

            // The call runs inside a context lifetime scope; the response is not inspected.
            _endPointConfigContext.DoLifetimeJob(() =>
            {
                // SET mode stores a single name/value pair per call.
                propService.RegisterProperty(
                        runtimeSettings.MessagingEndPointUserName,
                        new PropertyRegistrationRequest(
                            runtimeSettings.EndPointIdentifier,
                            PropertyRegistrationRequest.RegistrationMode.SET,
                            new Dictionary<string, string>() { { propertyName, propertyValue } }));
            });
        }

        /// <summary>
        /// Método para recuperar información adicional registrada para el componente.
        /// </summary>
        public string GetRegisteredProperty(string propertyName)
        {
            // Uses the same credentials as RegisterProperty, so registration must come first.
            var runtimeSettings = GetEndPointRuntimeSettings();

            // Consumir servicio de registro para propiedad customizada.
            var propService = _endPointConfigContext.GetObject<PropertyRegistrationService>();

            // Stays null when the service does not return the property.
            string res = null;
            // res is assigned inside the callback, so this relies on DoLifetimeJob running it
            // before returning.
            _endPointConfigContext.DoLifetimeJob(() =>
            {
                // GET mode goes through RegisterProperty too; the empty value only names the key
                // to fetch.
                var response = propService.RegisterProperty(
                        runtimeSettings.MessagingEndPointUserName,
                        new PropertyRegistrationRequest(
                            runtimeSettings.EndPointIdentifier,
                            PropertyRegistrationRequest.RegistrationMode.GET,
                            new Dictionary<string, string>() { { propertyName, "" } }));

                // A null CustomerProperties dictionary would throw here.
                if (response.CustomerProperties.ContainsKey(propertyName))
                {
                    res = response.CustomerProperties[propertyName];
                }
            });

            // Null means either not found or never stored; callers cannot tell which.
            return res;
        }

        /// <summary>
        /// Método para recuperar componente de configuración del runtime de endPoint.
        /// </summary>
        /// <returns>Devuelve la configuración del runtime.</returns>
        private EndPointRuntimeSettings GetEndPointRuntimeSettings()
        {
            // Resolved fresh each time; values written in RegisterToken persist only if the
            // container returns a shared instance.
            return _endPointConfigContext.GetObject<EndPointRuntimeSettings>();
        }
    }
}
