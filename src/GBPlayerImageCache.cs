using System.Collections.Generic;
using System;
using UnityEngine;

namespace Rentavel
{
    /// <summary>
    /// Cache for use in player utils of crossplatform loaded play images.
    /// </summary>
    public class GBPlayerImageCache : GBSingletonMonoBehaviour<GBPlayerImageCache>, IGBAutoCreateSingleton
    {
        /// <summary>
        /// Keyed by player ID; an entry can hold null after its image is disposed.
        /// </summary>
        Dictionary<string, Texture2D> cache;
        public bool DebugInEditor = true;

        public GBPlayerImageCache()
        {
            
        }

        public void Awake() 
        {
            // The dictionary is created in Awake, so calls made before Awake would hit a null
            // cache.
            cache = new Dictionary<string, Texture2D>();
        }

        void OnDestroy() 
        {
            Dispose();
        }

        /// <summary>
        /// Adds a user image to the cache.
        /// </summary>
        /// <param name="player">Player.</param>
        /// <param name="image">User's image.</param>
        public void AddToCache(IGBPlayer player, Texture2D image) 
        {
            cache[player.ID] = image;
        }

        /// <summary>
        /// Pulls a user's image from the cache.
        /// </summary>
        /// <returns>The image, or <c>null</c>.</returns>
        /// <param name="player">Player.</param>
        public Texture2D GetImage(IGBPlayer player) 
        {
            return cache.Get(player.ID, null);
        }

        /// <summary>
        /// Does the cache contain the given player's photo?
        /// </summary>
        /// <returns><c>true</c>, if image was contained, <c>false</c> otherwise.</returns>
        /// <param name="player">Player.</param>
        public bool ContainsImage(IGBPlayer player) 
        {
            Texture2D image = cache.Get(player.ID, null);
            return image != null;
        }

        /// <summary>
        /// Disposes the image.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="player">Player.</param>
        public void DisposeImage(IGBPlayer player) 
        {
            DisposeImage(player.ID);
        }

        /// <summary>
        /// Disposes the image.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="id">Identifier.</param>
        public void DisposeImage(string id) 
        {
            Texture2D image = cache.Get(id, null);
            if(image != null)
            {
                // Destroy is deferred and allowed only in play mode; in edit mode outside play,
                // DestroyImmediate is required.
                if (!Application.isEditor || Application.isPlaying)
                {
                    UnityEngine.Object.Destroy(image);
                }
                else
                {
                    UnityEngine.Object.DestroyImmediate(image);
                }

                // The key stays with a null value, so ContainsImage reports false.
                cache[id] = null;
            }
        }

        /// <summary>
        /// Dipose this cache.
        /// </summary>
        public void Dispose() 
        {
            // The keys are copied because DisposeImage assigns into the dictionary, which would
            // break a live key enumeration.
            var ids = new List<string>(cache.Keys);
            for(int i = 0; i < ids.Count; ++i) 
            {
                DisposeImage(ids[i]);
            }

            cache.Clear();
        }

        public string SingletonName() 
        {
            return "_GB Player Image Cache";
        }

        public HideFlags SingletonHideFlags() 
        {
            return HideFlags.None;
        }

        /// <summary>
        /// The cache is destroyed on scene load, and OnDestroy destroys every cached texture.
        /// </summary>
        public bool DontDestroyOnLoad()
        {
            return false;
        }
    }
}
