// Stand-in for the GaltaNor framework's Autofac infrastructure, which can't be had.
using Autofac;
using Autofac.Builder;
using System.Reflection;

namespace GaltaNor.Infrastructure.Autofac
{
    /// <summary>
    /// Extensiones de registro para Autofac.
    /// </summary>
    public static class RegistrationExtensions
    {
        /// <summary>
        /// Hace que el registro use constructores de instancia públicos y no públicos.
        /// </summary>
        public static IRegistrationBuilder<TLimit, TActivatorData, TStyle> FindInternalConstructors<TLimit, TActivatorData, TStyle>(
            this IRegistrationBuilder<TLimit, TActivatorData, TStyle> registration)
            where TActivatorData : ReflectionActivatorData
        {
            return registration.FindConstructorsWith(t => t.GetConstructors(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance));
        }
    }
}
