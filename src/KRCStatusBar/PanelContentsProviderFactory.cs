/*
 * Creates panel contents providers by name and keeps each one in a static, case-insensitive cache
 * so later requests reuse it. On a cache miss, the provider's settings are looked up in the status
 * bar configuration, the configured type is created through GenericFactory and the result is
 * stored. Any failure is wrapped in a ConfigurationException that names the provider.
 */
using System;
using System.Windows.Forms ;
using System.Collections.Specialized; // Has the HybridDictionary class;
using System.Configuration;           // Configuration classes;


namespace BelneVel.KRCStatusBar
{
    /// <summary>
    /// Creates and caches the panel contents providers by name.
    /// </summary>

    internal sealed class PanelContentsProviderFactory
    {
        static PanelContentsProviderFactory() 
        {
        }

        private PanelContentsProviderFactory()
        {
        }
        
        /// <summary>
        /// Initial size 5 and case-insensitive keys, so "Time" and "time" map to the same provider.
        /// </summary>
        static private HybridDictionary _ipcpCache = new HybridDictionary(5, true);
        
        static void PutInCache(IPanelContentsProvider ipcpInstance, string providerName)
        {
            lock (_ipcpCache.SyncRoot)
            {
                _ipcpCache[providerName] = ipcpInstance;
            }
        }
        
        private static IPanelContentsProvider GetByCreating(string providerName) 
        {
            Configuration.StatusBarConfiguration sbConfiguration = null;
            Configuration.PanelContentsProviderSettings settings = null;
            IPanelContentsProvider ipcp = null;

            sbConfiguration = Configuration.StatusBarConfiguration.Instance;
            settings = sbConfiguration.FindContentsProviderSettings(providerName);

            if (settings != null) {
                // GenericFactory throws TypeLoadException when the assembly or type cannot be
                // loaded, and the cast throws when the created type does not implement
                // IPanelContentsProvider.
                ipcp = (IPanelContentsProvider) GenericFactory.Create(settings.Type); 
            }

            if (ipcp == null) {
                throw new System.Configuration.ConfigurationException(
                    "ExceptionProviderInvalidType" + settings.Type);
            }

            PutInCache(ipcp, providerName);

            return ipcp;
        }

        //
        // Returns the cached provider or creates and caches a new one.
        //
        public static IPanelContentsProvider Create(string providerName) 
        {
            IPanelContentsProvider iPanelContentsProvider = null;


            // Try to get the object from the cache
            iPanelContentsProvider = _ipcpCache[providerName] as IPanelContentsProvider;

            if (iPanelContentsProvider != null)
            {
                return iPanelContentsProvider;
            }

            try
            {
                return GetByCreating(providerName);
            }
            catch (Exception e)
            {
                // Every creation failure reaches the caller as a ConfigurationException, with the
                // original exception as the inner one.
                throw new System.Configuration.ConfigurationException(
                    "ExceptionAppMisConfigured " + 
                    providerName, e); 
            }       
        }

        /// <summary>
        /// Checks only the cache, not the configuration, so a configured but not yet created
        /// provider returns false.
        /// </summary>
        public static bool ContainsKey(string key)
        {
            return _ipcpCache.Contains(key);
        }

 
        /// <summary>
        /// After clearing, the next Create for each name reads the configuration and builds the
        /// provider again.
        /// </summary>
        public static void ClearCache()
        {
            lock (_ipcpCache.SyncRoot)
            {
                _ipcpCache.Clear();
            }
        }
   }
}
