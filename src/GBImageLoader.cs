/*
 * LoadImage starts reading the bytes at once, from disk for file URIs and over HTTP otherwise, and
 * queues the task with its URL and callback. Each Update decodes the finished tasks into a
 * Texture2D and calls back with either the image or an exception. A malformed URL is queued as an
 * already failed task, so its error also comes through Update and is never thrown by LoadImage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Loads images from http, https or file URLs; each callback comes in a later Update, on the
	/// engine's thread.
	/// </summary>
	public class GBImageLoader : GBSingletonMonoBehaviour<GBImageLoader>, IGBAutoCreateSingleton
	{
		private static readonly HttpClient Client = new HttpClient();
		private List<(Task<byte[]> Bytes, string Url, Action<Texture2D, string, Exception> Callback)> Loads = new List<(Task<byte[]>, string, Action<Texture2D, string, Exception>)>();

		public void LoadImage(string url, Action<Texture2D, string, Exception> callback)
		{
			Task<byte[]> bytes;
			try {
				var uri = new Uri(url);
				bytes = uri.IsFile ? File.ReadAllBytesAsync(uri.LocalPath) : Client.GetByteArrayAsync(uri);
			} catch (Exception e) {
				bytes = Task.FromException<byte[]>(e);
			}
			Loads.Add((bytes, url, callback));
		}

		void Update()
		{
			// Looping over a copy lets Remove run inside the loop; a load queued by a callback
			// waits for the next Update.
			foreach (var load in Loads.ToArray()) {
				if (load.Bytes.IsCompleted == false) {
					continue;
				}
				Loads.Remove(load);
				var image = new Texture2D(2, 2);
				if (load.Bytes.IsFaulted) {
					load.Callback(null, load.Url, load.Bytes.Exception.InnerException);
				} else if (image.LoadImage(load.Bytes.Result) == false) {
					load.Callback(null, load.Url, new InvalidDataException("Not an image: " + load.Url));
				} else {
					load.Callback(image, load.Url, null);
				}
			}
		}

		public string SingletonName()
		{
			return "_GB Image Loader";
		}

		public HideFlags SingletonHideFlags()
		{
			return HideFlags.None;
		}

		public bool DontDestroyOnLoad()
		{
			return true;
		}
	}
}
