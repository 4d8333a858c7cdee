// Stand-in for the GaltaNor framework's configuration domain, which can't be had.
using System.Xml.Linq;

namespace GaltaNorFramework.Domain.Configuration
{
    /// <summary>
    /// Configurador dinámico serializable a XML.
    /// </summary>
    public interface IConfigurationBuilder
    {
        /// <summary>
        /// Devuelve la configuración como XML.
        /// </summary>
        string ToXml();

        /// <summary>
        /// Carga la configuración desde XML.
        /// </summary>
        void FromXml(string xml);
    }

    /// <summary>
    /// Configurador que guarda su configuración en un elemento XML.
    /// </summary>
    public class XmlConfigurationBuilder : IConfigurationBuilder
    {
        private XElement _root;

        /// <summary>
        /// Crea un configurador vacío para el tipo de entorno.
        /// </summary>
        public XmlConfigurationBuilder(string environmentType)
        {
            _root = new XElement(environmentType);
        }

        /// <summary>
        /// Devuelve la configuración como XML.
        /// </summary>
        public string ToXml()
        {
            return _root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Carga la configuración desde XML.
        /// </summary>
        public void FromXml(string xml)
        {
            _root = XElement.Parse(xml);
        }
    }
}
