/*
 * PatchInfo is a plain record of a patch file's name, checksum and size. UpdateService is a
 * singleton with empty lifecycle hooks and a coroutine that logs a failed download URL, then
 * yields each frame while promptUser stays true.
 */
using UnityEngine;
using System.Collections;
using ObriTro;

public sealed class PatchInfo{
		public string filename;
		public string checksum;
		public long filesize;

		public PatchInfo(string name,string check_sum,long size){
				filename = name;
				checksum = check_sum;
				filesize = size;
		}
		public PatchInfo(){
		}
}

public class UpdateService:CSingleton{

		void OnApplicationPause(bool paused){
		}

		void OnApplicationQuit(){
		}

		void Awake(){
		}

		private IEnumerator HandleError(string url){						
				bool promptUser = true;
				D.Error("Download asset from " + url + " failed!");
				while(promptUser){
						yield return null;
				}		
		}



}
