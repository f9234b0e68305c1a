using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rentavel
{
	public delegate void GBGameServicesLoadFriendsCallback(List<IGBPlayer> friends, GBGameServicesError error);
	public delegate void GBGameServicesLoadPlayerPhotoCallback(IGBPlayer player, GBGameServicesError error);

	/// <summary>
	/// A player of a game service; friends and photo loads end in their events.
	/// </summary>
	public interface IGBPlayer : IDisposable
	{
		event GBGameServicesLoadFriendsCallback LoadFriendsFinished;
		event GBGameServicesLoadPlayerPhotoCallback LoadPlayerPhotoFinished;

		string ID { get; }
		string Alias { get; }
		string DisplayName { get; }
		bool IsFriend { get; }
		bool IsLocalPlayer { get; }
		bool CanLoadFriends { get; }
		Texture2D Photo { get; }

		void LoadFriends();
		void LoadPlayerPhoto();
	}
}
