/*
 * Loads starbuilding location prefabs by index through a resource service, instantiates them under
 * a root, and caches them so they can be shown again without reloading. SetRoot must be called
 * before LoadLocation, because loading uses the root, the service and the bundle name that SetRoot
 * stores. At most one location is current at a time, and LoadLocation can swap it out. The unload
 * methods either destroy locations and drop them from the cache, or only deactivate them so they
 * can be reused.
 */
using Assets.Scripts.System.Application;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Starbuilding
{
    public class StarBuildingLocationManager
    {
        private const string LOCATIONS_PATH = "Prefabs/Application/Starbuilding/";

        private StarbuildingLocation m_currentLocation;
        List<StarbuildingLocation> m_cachedLocations = new List<StarbuildingLocation>();

        Transform m_root;
        IResourceService m_resourceService;
        ModelsData.DataModelsResource.DataModelsResource.SBBandle m_dataModelResource;

        public StarbuildingLocation CurrentLocation => m_currentLocation;

        public void SetRoot(Transform root, IResourceService resourceService, ModelsData.DataModelsResource.DataModelsResource.SBBandle dataModelsResource)
        {
            m_root = root;
            m_resourceService = resourceService;
            m_dataModelResource = dataModelsResource;
        }

        /// <summary>
        /// The cache is searched by each location's own ID, but the resource is fetched by bundle
        /// name plus idx + 1. For idx 0 and bundle name N it requests "N1". Returns null when the
        /// resource service finds nothing.
        /// </summary>
        public async Task<StarbuildingLocation> LoadLocation(int idx, bool makeCurrent = true, bool cacheEnabled = true, bool destroyUnused = true, bool unloadCurrent = true)
        {
            var cached = m_cachedLocations?.Find((StarbuildingLocation loc) => loc.ID == idx);
            StarbuildingLocation loc;

            if (cached == null)
            {
                var resource = await m_resourceService.GetResorce(m_dataModelResource.Name + (idx + 1).ToString());

                if (resource == null)
                {
                    return null;
                }

                var instance = Object.Instantiate(resource, m_root);
                instance.SetActive(makeCurrent);
                loc = instance.GetComponent<StarbuildingLocation>();
            }
            else
                loc = cached;

            if (makeCurrent)
            {
                // The old current location is unloaded only when it has a different ID, so
                // reloading the current ID keeps its instance.
                if (unloadCurrent)
                    if (m_currentLocation != null)
                        if (m_currentLocation.ID != loc.ID)
                            UnloadCurrentLocation(destroyUnused);

                m_currentLocation = loc;
            }
            // With makeCurrent false the location stays inactive, whether it was just instantiated
            // or taken from the cache.
            loc.gameObject.SetActive(makeCurrent);

            // With caching off, the instance is returned but never tracked, so UnloadByID and
            // UnloadAll cannot reach it later.
            if (!cacheEnabled)
            {
                return loc;
            }

            m_cachedLocations ??= new List<StarbuildingLocation>();

            if (!m_cachedLocations.Contains(loc))
            {
                m_cachedLocations.Add(loc);
            }


            return loc;
        }

        /// <summary>
        /// Handles only the first cached location with a matching ID. Destroying also removes it
        /// from the cache, while deactivating keeps it cached. m_currentLocation is not changed
        /// here.
        /// </summary>
        public void UnloadByID(int id, bool destroyUnused = true)
        {
            if (m_cachedLocations == null)
            {
                return;
            }

            for (int i = 0; i < m_cachedLocations.Count; i++)
            {
                var loc = m_cachedLocations[i];

                if (loc.ID == id)
                {
                    if (destroyUnused)
                    {
                        m_cachedLocations.RemoveAt(i);
                        Object.Destroy(loc.gameObject);
                    }
                    else
                    {
                        loc.gameObject.SetActive(false);
                    }

                    break;
                }
            }
        }

        public void UnloadCurrentLocation(bool destroyUnused = true)
        {
            if (m_currentLocation == null)
            {
                return;
            }

            // Destroying drops the location from the cache as well. Deactivating leaves it cached,
            // so a later LoadLocation can reuse it.
            if (destroyUnused)
            {
                m_cachedLocations?.Remove(m_currentLocation);
                Object.Destroy(m_currentLocation.gameObject);
            }
            else
            {
                m_currentLocation.gameObject.SetActive(false);
            }

            m_currentLocation = null;
        }

        /// <summary>
        /// Destroys every cached location and empties the list. m_currentLocation is left as it is,
        /// and instances loaded with caching off are not touched.
        /// </summary>
        public void UnloadAll()
        {
            if (m_cachedLocations == null)
            {
                return;
            }

            foreach (var item in m_cachedLocations)
            {
                Object.Destroy(item.gameObject);
            }

            m_cachedLocations.Clear();
        }
    }
}
