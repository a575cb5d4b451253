/*
 * Connects the game to Google Play Games and keeps one serializable CloudData object in sync with
 * cloud state slot 0. Start activates the platform and signs in. A successful sign-in loads the
 * slot, resubmits pending achievements and scores through SocialBoards, and registers for
 * multiplayer invitations. This object is the state listener: loaded bytes become CloudData, a
 * failed load triggers a save, and conflicts are settled by comparing both copies. The invitation
 * statics are filled by the platform callback and cleared by callers.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class PlayGameManager : MonoBehaviour, GooglePlayGames.BasicApi.OnStateLoadedListener
{
    public CloudData CloudData
    {
        set { cloudData = value; }
        get { return cloudData; }
    }
	/// <summary>
	/// Static so any scene can check these after this object has outlived a scene load; callers
	/// clear them with the Reset methods once handled.
	/// </summary>
	public static GooglePlayGames.BasicApi.Multiplayer.Invitation AutoAcceptedInvitation { get; private set; }
	public static GooglePlayGames.BasicApi.Multiplayer.Invitation InvitationRequest { get; private set; }

	public bool isSignedIn { get; private set; }
    public bool canceledSignIn { get; private set; }

	private Dialog2Buttons dialog;

	private CloudData cloudData = new CloudData();

	//分别是密码，初始向量
	private byte[] key = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    private byte[] iv = { 0x21, 0xf1, 0x0e, 0x10, 0x67, 0x12, 0x0e, 0xF8, 0x04, 0x36, 0x12, 0x05, 0x3C, 0x4C, 0x10, 0xBF };


	void Start()
	{
		// Keeps this manager, its CloudData and its registered callbacks alive across scene
		// changes.
		DontDestroyOnLoad(this);
		GooglePlayGames.PlayGamesPlatform.Activate();
		SignIn();
	}
	private void OnDestroy()
	{
		SaveState();
	}
	public void SignIn()
	{
		Social.localUser.Authenticate((bool success) =>
		{
			// On failure isSignedIn stays false and nothing here retries; SignIn can be called
			// again.
			if (success)
			{
				isSignedIn = true;
				// This only starts the load; CloudData is replaced later, in OnStateLoaded.
				LoadState();
				SocialBoards.instance.SubmitFailedArchievements();
				SocialBoards.instance.SubmitFailedScores();

				GooglePlayGames.PlayGamesPlatform.Instance.RegisterInvitationDelegate(OnInvitationReceived);
			}
		});
	}

	public static bool hasInvitationRequest { get { return InvitationRequest != null; } }
	public static bool hasAutoAcceptedInvitation { get { return AutoAcceptedInvitation != null; } }
	public static void ResetInvitationRequest() { InvitationRequest = null; }
	public static void ResetAutoAcceptedInvitation() { AutoAcceptedInvitation = null; }

	void OnInvitationReceived(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept)
	{
		if (shouldAutoAccept)
		{
			AutoAcceptedInvitation = invitation;
		}
		else
		{
			InvitationRequest = invitation;
		}
	}

	public void SaveState()
	{
		System.IO.MemoryStream stream = new MemoryStream();
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		// BinaryFormatter writes the whole CloudData object graph, so every type in it has to be
		// serializable.
		formatter.Serialize(stream, CloudData);
		(Social.Active as GooglePlayGames.PlayGamesPlatform).UpdateState(0, stream.GetBuffer(), this);
	}
	public void OnStateSaved(bool success, int slot)
	{
	}
	public void OnStateLoaded(bool success, int slot, byte[] data)
	{
		if (success)
		{
			// The field takes the result of an as cast, which is null if the bytes hold some other
			// type.
			CloudData = Deserialize(data);
		}
		else
		{
			// A failed load writes the current in-memory CloudData to the slot.
			SaveState();
		}
	}
	CloudData Deserialize(byte[] data)
	{
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream memoryStream = new MemoryStream(data);
		return bf.Deserialize(memoryStream) as CloudData;
	}
	public byte[] OnStateConflict(int slot, byte[] local, byte[] server)
	{
		CloudData localdata = Deserialize(local);
		CloudData serverdata = Deserialize(server);

		// Keeps the server copy when the local copy compares greater; otherwise, including when
		// they compare equal, keeps the local copy.
		if (localdata.CompareTo(serverdata) > 0)
		{
			return server;
		}
		else
		{
			return local;
		}
	}

	private void LoadState()
	{
		(Social.Active as GooglePlayGames.PlayGamesPlatform).LoadState(0, this);
	}

	/// <summary>
	/// Picks Encrypt when the flag is true, Decrypt otherwise.
	/// </summary>
	private byte[] CloudEncrypter(bool encrypt, byte[] data)
	{
		if (encrypt) return Encrypt(data);
		else return Decrypt(data);

	}

	public byte[] Encrypt(byte[] clearData)
	{
		MemoryStream ms = new MemoryStream();

		// Rijndael.Create defaults to a 128-bit block with CBC mode and PKCS7 padding. A 32-byte
		// key gives a 256-bit key, and the IV must match the 16-byte block.
		Rijndael alg = Rijndael.Create();
		alg.Key = key;
		alg.IV = iv;
		CryptoStream cs = new CryptoStream(ms,
			alg.CreateEncryptor(), CryptoStreamMode.Write);
		cs.Write(clearData, 0, clearData.Length);
		// Closing the CryptoStream flushes the final padded block, so ms.ToArray must come after
		// it.
		cs.Close();
		byte[] encryptedData = ms.ToArray();
		return encryptedData;
	}
	public byte[] Decrypt(byte[] cipherData)
	{
		MemoryStream ms = new MemoryStream();
		Rijndael alg = Rijndael.Create();
		alg.Key = key;
		alg.IV = iv;
		CryptoStream cs = new CryptoStream(ms,
			alg.CreateDecryptor(), CryptoStreamMode.Write);
		cs.Write(cipherData, 0, cipherData.Length);
		// Close strips the padding. A wrong key or corrupt input throws a CryptographicException
		// here.
		cs.Close();
		byte[] decryptedData = ms.ToArray();
		return decryptedData;
	}
}
