// Stand-in for the GaltaNor framework's messaging security, which can't be had.
namespace GaltaNorMessaging.InfrastructureServices.Security
{
    /// <summary>
    /// Servicio de cifrado de mensajería (solo se registra).
    /// </summary>
    public class EncryptDescryptService
    {
    }
}
