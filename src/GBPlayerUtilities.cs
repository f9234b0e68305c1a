using System;

using UnityEngine;


namespace Rentavel
{
	public static class GBPlayerUtilities
	{
        /// <summary>
        /// Generic code for loading a player photo from a URL.
        /// </summary>
        /// <param name="ImageUrl">URL of the image.</param>
        /// <param name="player">Player for which we are loading the image.</param>
        /// <param name="callback">Callback.</param>
        public static void LoadPlayerPhotoFromURL(string ImageUrl, IGBPlayer player, GBGameServicesCallback callback)
        {
            // Either check counts as loaded: a Photo property not backed by the cache, or an
            // existing cache entry.
            if (player.Photo != null)
            {
                if (callback != null)
                {
                    callback(null);
                }
            }
            else if (GBPlayerImageCache.Instance.ContainsImage(player))
            {
                if (callback != null)
                {
                    callback(null);
                }
            }
            else
            {
                // There is no in-flight guard, so two requests before the first finishes both
                // download the image.
                GBImageLoader.Instance.LoadImage(ImageUrl, delegate(Texture2D image, string url, Exception e) {

                    if (e != null)
                    {
                        if (callback != null)
                        {
                            callback(GBGameServicesError.CreateCouldNotLoadImageException(e));
                        }
                    }
                    else
                    {
                        // Edge case: we somehow already loaded this photo by the time this callback is being processed
                        if (GBPlayerImageCache.Instance.ContainsImage(player))
                        {
                            UnityEngine.Object.Destroy(image);
                        }
                        else
                        {
                            GBPlayerImageCache.Instance.AddToCache(player, image);
                        }
                        
                        if (callback != null)
                        {
                            callback(null);
                        }
                    }
                });
            }
        }
    }
}
