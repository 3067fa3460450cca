/*
 * Holds per-environment settings that JPEnvironment fills by deserializing a JSON resource into
 * this class, plus signing-key constants chosen by environment name. CdnUrl combines a fixed base
 * address with SBSGameId into a per-game asset location.
 */
namespace DorlaRia
{

    public class EnvironmentConfig
    {
        public string Type;
        /// <summary>
        /// Appended to the fixed base address by CdnUrl, so changing it moves every asset lookup to
        /// another folder.
        /// </summary>
        public string SBSGameId;

        public string TrackingHost;
        public bool IsDevelopmentBuild;
        public string BundleIdentifier;
        /// <summary>
        /// Read-only data here; nothing in this class derives it or checks it.
        /// </summary>
        public bool CanCheat;

        //This is an *index* in the list of FacebookAppIDs and FacebookAppIDs in Unity.
        public int FacebookAppIndex;




        #region PaymentPublicKeyFlavors
        public const string PaymentPublicKeyCI			= "---not yet configured---";
        public const string PaymentPublicKeyStaging		= "--- not yet configured ---";
        public const string PaymentPublicKeyProduction	= "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAo3C0vhUOgPJF7qEKsDYO/z7fa40R2USIrj+2aoGqpa+OiTD81GyQjWjkyQ5yghhFPenti1QYI5JoaxcT0tSh60zy3EkkOgOS8mdTCXgucMCppXcEjplT1iU24APNrNvE5DEWBAE7dhANFlal0W573/U/cKRUdi7z9KC2XjyuD962mS5MbgJJFyxHxGrgVh4motZ+K7le+uUwf73y77nhWS+7JXl/n0TrSZm0EtkxD3SH4pickNLdH5xNx9BULHXwsnE5oq0nfEUVk7U2IHryWdSAQBlnFNJRSiZAKlxz2HXXOPYGZov1uutwx4gWwTnpkYQxpYoU/sKaSZtmFmdIyQIDAQAB";
        #endregion

        #region ConfigPublicKeyFlavors
        /// <summary>
        /// RemoteConfigServiceHandler.GetPublicKey picks one of these three by JPEnvironment.Type
        /// ("CI", "Staging" or "Production") and passes it to the config service Init. Each
        /// environment's configs are checked with its own key, so a key must match the environment
        /// it is selected for.
        /// </summary>
        public const string ConfigPublicKeyCI			= "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAtUyHA4/KNvjbqcsQACD07rr/ZpuylnWERlE7R1oj3xp3nz2AMPDRAZqao6cVZdilKvfVKXcNR/gvj4Am6m2EDhwg2eMZZUfYEa4/Y5l6ikuAxEcbWiq1kBgv5zrN5mqsrE799cJrSGYZTZCWFJq5L5qCfGrpO5XmQbA/8Ti9VANusuHl+bB8LYD+zobglvdGq5xztlo9DpMZsamGffv4LSp+hrcGsBjAtWaXJXbM943lE9WfvbFMpYCeNHwy36NHQ2o3ZHsd0Ph01iKVakwz2cHzi9gE4oFx2Wrb0ucZdFcbFZvKRi/t2EsYnpgCGNxgCx2oXH77fxA5DvsTuufR3QIDAQAB";
        public const string ConfigPublicKeyStaging		= "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAraMlI3Pt3JkoZ1miwzVm0TMlTB37OoeWf9Wm728Nzbg+dzWj4XuqDiqnpW6uQTIltZEIlZ8lzeDLtXxesmDZPjwE0X8Q9E3kGlN8781EU7qPn44H8dSwET3Rv6XUHjhrnlthVGwM7Meg+bJUK9UH5rK6mqw7kFlycbSGnxcaDnmQ7Y4lQM+I1DX9L/LxkuXxA5m4T6RDDNfFowShFrWc4gOS5JEA0S05ZYeGmKYkQIcalGc3fqRrBtTH+FYmK8xPOYaoPZBhGMfHpfUtx2uij3aYRT3Xjye+d+4JwPDyuT8C8TOriu9pNKsbDFbpwW8VQHNVbEIWTLMAduiR052k+wIDAQAB";
        public const string ConfigPublicKeyProduction	= "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA2UjWgIzKzZf0CQGS3WD1/xdfzJOMofS6GKvWX3BCbS81iuJulTmuBlvWDi09TU2q1RSwneFmDoVxvHJZqJqc/z/5BXh4q9CAzLLC87QYk/8blPmq3dt5nxq09xoQIp4oCVBD8jHfOZTIK92B5T/zTnmhoRRU9o7FQj4LpSuVcmuyh3WcxNWKFMwiAxmvEUscfTKh/GhrQVNOQ7u4w0+DUTi5IGrDa7bi97ZICjOrTjUQgZe2U5heYy9suLfx4wlrhDeN2+abSc43AOCDRUIPS1FqUX4OlZzhWASTMOpMW1Ust5vinv7mV46U57AJtokrXfIeq3tk6lSpoh+smpNs8wIDAQAB";
        #endregion

        private const string CDN_BASE_URL = "https://cdn-origin.sbs.example/assets/";

        public string CdnUrl
        {
            // With SBSGameId "abc" this yields the base address followed by "abc/". A null
            // SBSGameId concatenates as empty, giving the base address plus a lone "/".
            get { return CDN_BASE_URL + SBSGameId + "/"; }
        }
    }
}
