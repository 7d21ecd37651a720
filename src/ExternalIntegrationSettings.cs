/*
 * Holds per-company connection settings for an external integration and looks them up in an XML
 * file. Callers go through the static Repository. Each lookup reads and deserializes the whole
 * file again, so edits to the file show on the next call without a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenlalio.CommonLibrary.Helpers;

namespace NextWay.Entities.Marketplace.ExternalIntegration
{
    public enum IntegrationTypeEnum
    {
        TSystems
    }

    public class ExternalIntegrationSettings
    {
        public static ExternalIntegrationSettingsRepository Repository { get; } = new ExternalIntegrationSettingsRepository();

        public string CompanyCode { get; set; }
        public string Name { get; set; }
        public IntegrationTypeEnum IntegrationType { get; set; }
        public string EndpointURL { get; set; }
        public string UserName { get; set; }
        /// <summary>The UTF-8 text of the password.</summary>
        public byte[] Password { get; set; }
    }

    public class ExternalIntegrationSettingsGetByCompanyCodeAndTypeQueryParameters
    {
        public string CompanyCode { get; set; }
        public string Name { get; set; }
        public IntegrationTypeEnum IntegrationType { get; set; }
    }

    /// <summary>
    /// Reads the settings from ExternalIntegrationSettings.xml in the application's base directory.
    /// </summary>
    public class ExternalIntegrationSettingsRepository
    {
        public ExternalIntegrationSettings ExternalIntegrationSettingsGetByCompanyCodeAndType(ExternalIntegrationSettingsGetByCompanyCodeAndTypeQueryParameters query)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExternalIntegrationSettings.xml");
            // XmlSerializer reads a List<T> from an ArrayOfExternalIntegrationSettings root
            // element. A missing file or malformed XML throws here rather than giving null.
            List<ExternalIntegrationSettings> settings = XmlHelper.DeserializeEntityFromXML<List<ExternalIntegrationSettings>>(File.ReadAllText(path));
            // All three keys must match exactly. No match gives null, and among duplicate entries
            // the first one in the file wins. A query Name of null matches only entries that have
            // no Name element.
            return settings.FirstOrDefault(s => s.CompanyCode == query.CompanyCode && s.Name == query.Name && s.IntegrationType == query.IntegrationType);
        }
    }
}
