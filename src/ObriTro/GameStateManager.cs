/*
 * Holds the current Player and the default server identity in m_GB_DEFAULT, and saves the player
 * to local disk. Setting GamePlayer starts a coroutine that calls PersistData about once a second
 * while autosave is on. PersistData serializes the player's dictionary to JSON, gzips it,
 * Base64-encodes it, encrypts that text and writes its UTF-8 bytes to the game state path with the
 * slot id appended. is_writing is raised before the write and lowered once OnWriteBytesComplete has
 * ended it, and the loop reads it to hold back the dirty-check save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ionic.Zlib;
using JsonFx.Json;
using UnityEngine;
using UnityExtensions;
using ObriTro;

namespace ObriTro {
public class GameStateManager : CSingleton {
	
	private Player player;

    public delegate void PostingToS3RestrictionCheck();
    public PostingToS3RestrictionCheck postingToS3RestrictionCheck;	

	public static event OnGameStatePostedToS3 OnStatePosted;
	
	public delegate void OnGameStatePostedToS3 (bool success);
	
	private bool is_writing;

	private bool _ISAUTOSAVE = true;

	private delegate void OnAuthenticationDone (bool success);

	public GB_DEFAULT m_GB_DEFAULT;
	private bool is_corrupt;
	private bool m_tokenSent = false;
	private bool _gettingCredentials = false;
	private bool _isDestroying = false;

	private OnAuthenticationDone onAuthenticationDone;
	private BELRENEXAction OnGameStateFetchedFromS3;


	/// <summary>
	/// m_GB_DEFAULT is created here, so GameLoader's login and session callbacks need this
	/// component to be awake first.
	/// </summary>
	private void Awake () {
		is_writing = false;
		m_GB_DEFAULT = new GB_DEFAULT ();
		
	}
	
	
	private void OnDestroy () {
		_isDestroying = true;
	}

	/// <summary>
	/// Each assignment starts a new save loop that writes to slot 99.
	/// </summary>
	public Player GamePlayer {
		get {return player;} 
		set{ 
			player = value;
			if(_ISAUTOSAVE) {
				this.StartTask(CheckDirtyData(99));
			}
		}
	}

	public bool IsCorrupt {
		get {return is_corrupt;} 
		set{ is_corrupt = value;}
	}
	
	
	/// <summary>
	/// Repeats once a second while _ISAUTOSAVE is true and stops after one pass otherwise. The
	/// dirty-check save is skipped while a write is in progress or saving is disabled.
	/// </summary>
	private IEnumerator CheckDirtyData (int slotID) {
		while (true) {
			if (player.IsDirty && !is_writing && !player.isSaveDisable) {
				PersistData (slotID);
			}
			PersistData(slotID);
			if (_ISAUTOSAVE) {
				yield return new WaitForSeconds (1f);
			} else {
				break;
			}
		}
		yield return null;
	}

	/// <summary>
	/// Writes the player to the slot once, so the slot keeps the state of the moment it was saved.
	/// </summary>
	public void saveData (int slotID) {
		PersistData (slotID);
	}

	/// <summary>
	/// Directory plus file name, without the slot; PersistData appends the slot id, so slot 99
	/// writes to the file name followed by 99.
	/// </summary>
	private string GameStatePath {
		get {
			String gameStateFileName = ObriTroUtilities.GameStateFileName();
			
			String path = LocalPath.GameStatePath + gameStateFileName;
			return path;
		}
	}

	

	public virtual void PersistData (int slotID) {
		// The dirty flag is cleared before writing, so changes made during the write mark the
		// player dirty again.
		player.IsDirty = false;

		String path = GameStatePath + slotID;

		Directory.CreateDirectory (LocalPath.GameStatePath);

		Debug.Log ("final path for saving stream data is" + path);
		Dictionary <string, object> playerDict = player.ToDict ();
		string str = JsonWriter.Serialize (playerDict);
		byte[] data = Ionic.Zlib.GZipStream.CompressString (str);
		String encodedData = ObriTroUtilities.EncodeBytesToBase64(data);
		String encData = UnityExtensions.EncryptionExtensions.Encrypt(encodedData);
		byte[] encBytes = Encoding.UTF8.GetBytes(encData); 
		using (FileStream writeStream = new FileStream (path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite)) {
			try {
				// OpenOrCreate keeps the old bytes, so the length is set to the new data size so a
				// longer earlier save does not leave a tail.
				writeStream.SetLength (encBytes.Length);
				writeStream.Flush ();
				is_writing = true;
				// The write is ended before the finally closes the stream, so the save is written whole.
				OnWriteBytesComplete (writeStream.BeginWrite (encBytes, 0, encBytes.Length, null, writeStream));
				
			} catch (SystemException exce) {
				Debug.Log ("Exception occoured while writing" + exce.Message);
				is_writing = false;
			} finally {
				writeStream.Close ();
			}
		}
		
	}

	/// <summary>
	/// Lowers is_writing before EndWrite, so saving is unblocked even if EndWrite throws.
	/// </summary>
	private void OnWriteBytesComplete (IAsyncResult asyncResult) {
		is_writing = false;
		FileStream fs = (FileStream)asyncResult.AsyncState;
		fs.EndWrite (asyncResult);
	}


	public void RestoreComplete(bool isSuccess) {
	
	}

	/// <summary>
	/// Raises the static OnStatePosted event with the given result, only when something has
	/// subscribed.
	/// </summary>
	public void PostReportStatus (bool isStatus) {
		if (OnStatePosted != null) {
			OnStatePosted (isStatus);
		}
	}
}
}
