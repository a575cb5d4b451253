/*
 * Wraps the Google Play Games real-time room calls in static methods and turns the platform's
 * listener callbacks into C# events. CreateQuickGame, CreateWithInvitationScreen and
 * AcceptInvitation each build a fresh listener through NewInstance before handing it to the
 * platform, so callbacks from the new room reach only handlers attached after InstanceChanged.
 * Sending and receiving share one encoding: SendMessageToAll serializes the object to bytes, and
 * the receiving callback turns the bytes back into an object before raising
 * OnRealTimeMessageReceived with the sender id.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// Listener of one room; every room made or joined gets a new instance, announced by InstanceChanching
/// before and InstanceChanged after the swap. Messages travel as BinaryFormatter bytes of a BaseTransport.
/// </summary>
public class GPMultiplayerListener : RealTimeMultiplayerListener
{
	public static GPMultiplayerListener Instance { get; private set; }

	public static event Action InstanceChanching;
	public static event Action InstanceChanged;

	public event Action<bool> OnRoomConnected;
	public event Action OnLeftRoom;
	public event Action<string[]> OnPeersConnected;
	public event Action<string[]> OnPeersDisconnected;
	public event Action<bool, string, BaseTransport> OnRealTimeMessageReceived;

	private static void NewInstance()
	{
		// Raised while Instance still points at the old listener, so subscribers can detach their
		// handlers from it first; the null check skips the call when no one has subscribed.
		if (InstanceChanching != null)
			InstanceChanching();
		Instance = new GPMultiplayerListener();
		if (InstanceChanged != null)
			InstanceChanged();
	}

	public static void CreateQuickGame(uint minOpponents, uint maxOpponents)
	{
		NewInstance();
		// Instance must already be the new listener here, because it is the object the platform
		// calls back; the 0 is passed as the variant argument.
		PlayGamesPlatform.Instance.RealTime.CreateQuickGame(minOpponents, maxOpponents, 0, Instance);
	}

	public static void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents)
	{
		NewInstance();
		PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(minOpponents, maxOpponents, 0, Instance);
	}

	public static void AcceptInvitation(Invitation invitation)
	{
		NewInstance();
		PlayGamesPlatform.Instance.RealTime.AcceptInvitation(invitation.InvitationId, Instance);
	}

	public static void DeclineInvitation(Invitation invitation)
	{
		PlayGamesPlatform.Instance.RealTime.DeclineInvitation(invitation.InvitationId);
	}

	public static void LeaveRoom()
	{
		PlayGamesPlatform.Instance.RealTime.LeaveRoom();
	}

	public static bool isRoomConnected()
	{
		return PlayGamesPlatform.Instance.RealTime.IsRoomConnected();
	}

	public static void SendMessageToAll(bool reliable, BaseTransport data)
	{
		MemoryStream memoryStream = new MemoryStream();
		new BinaryFormatter().Serialize(memoryStream, data);
		// ToArray copies only the bytes written so far, not the stream's whole internal buffer.
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(reliable, memoryStream.ToArray());
	}

	/// <summary>
	/// These explicit interface members are what the platform calls; game scripts subscribe to the
	/// public events of the same names instead.
	/// </summary>
	void RealTimeMultiplayerListener.OnRoomConnected(bool success)
	{
		if (OnRoomConnected != null)
			OnRoomConnected(success);
	}

	void RealTimeMultiplayerListener.OnLeftRoom()
	{
		if (OnLeftRoom != null)
			OnLeftRoom();
	}

	void RealTimeMultiplayerListener.OnPeersConnected(string[] participantIds)
	{
		if (OnPeersConnected != null)
			OnPeersConnected(participantIds);
	}

	void RealTimeMultiplayerListener.OnPeersDisconnected(string[] participantIds)
	{
		if (OnPeersDisconnected != null)
			OnPeersDisconnected(participantIds);
	}

	void RealTimeMultiplayerListener.OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
	{
		// For bytes that do not deserialize to a BaseTransport, 'as' yields null, and that null is
		// passed on to the handlers unchanged.
		BaseTransport transport = new BinaryFormatter().Deserialize(new MemoryStream(data)) as BaseTransport;
		if (OnRealTimeMessageReceived != null)
			OnRealTimeMessageReceived(isReliable, senderId, transport);
	}
}
