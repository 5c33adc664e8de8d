/*
 * A friend's profile photo pinned to the dummy's head, with immediate-mode GUI for choosing a
 * friend, capturing the screen and uploading it tagged with that friend. CreateFriendPhoto builds
 * it from a prefab, four styles and the dummy. Each frame updateFriendPhoto follows the head bone
 * while a user is set, and friendPhotoUI either lists taggable friends in chosen mode or shows
 * camera and clear buttons. The screenshot coroutine captures the finished frame, computes the
 * photo's screen position in percent and uploads; event callbacks set a status string that clears
 * a second later.
 */
using UnityEngine;
using System.Collections;

public class FriendPhoto : MonoBehaviour {

		private Dalvera.Facebook.User _user;
		
		private Transform _dummyHead;
		
		private GUIStyle _cameraStyle,_uploadingStyle,_clearStyle,_watermark;
		private Renderer _photo,_photoFrame;

		private bool _choosed,_takingScreenshot,_uploading;

		private string _status;

		public static FriendPhoto CreateFriendPhoto(GameObject avatarObj,GUIStyle[] styles,Dummy dummy){
				GameObject obj = Instantiate(avatarObj) as GameObject;
				FriendPhoto photoScript = obj.AddComponent<FriendPhoto>();
				obj.name = "FriendPhoto";


				// Styles are read by position as camera, clear, watermark and uploading, so at
				// least four entries are needed.
				photoScript._cameraStyle = styles[0];
				photoScript._clearStyle = styles[1];
				photoScript._watermark = styles[2];
				photoScript._uploadingStyle = styles[3];

				// The photo follows this head transform, found by walking the dummy's bone
				// hierarchy.
				photoScript._dummyHead  = dummy.transform.FindChild("Bone_Main/Bone_Spine1/Bone_Spine2/Bone_Spine3/Bone_Neck/Bone_Head");
				photoScript._photo = obj.transform.Find("avatar/Picture").gameObject.GetComponent<Renderer>();
				photoScript._photoFrame = obj.transform.Find("avatar/Frame").gameObject.GetComponent<Renderer>();



				photoScript._status = string.Empty;

				return photoScript;
		}
		
		
		
	//upload image
	private IEnumerator takeScreenshot(){
			
			_takingScreenshot = true;
			// The flag is set before waiting, so a watermark call during this frame's GUI pass
			// sees it; after the wait, ReadPixels copies the fully rendered frame.
			yield return new WaitForEndOfFrame();

			// Both events go to the same handler, so either one marks the photo as uploaded.
			GameManager.instance.fbManager.registerEvent("ImageUploaded",onImageUploaded);
			GameManager.instance.fbManager.registerEvent("ImageReadyForTag",onImageUploaded);
			
			Texture2D screenshot = new Texture2D(Screen.width,Screen.height,TextureFormat.RGB24,false);
			screenshot.ReadPixels(new Rect(0,0,Screen.width,Screen.height),0,0);
			screenshot.Apply();
			_takingScreenshot = false;

			// Only the first word of the friend's name goes into the caption.
			string teaseName = _user.name.Split(' ')[0];
			
			Vector2 tagPosition = Camera.main.WorldToScreenPoint(_photo.transform.position);
			// Converts to whole percent of the screen with y flipped to top-down: a photo at (480,
			// 200) on a 960×640 screen becomes (50, 69).
			tagPosition = new Vector2(Mathf.RoundToInt(tagPosition.x/Screen.width*100),Mathf.RoundToInt((Screen.height-tagPosition.y)/Screen.height*100));
			
			GameManager.instance.fbManager.uploadPicture(screenshot,"Teasing "+teaseName,_user.tagId,tagPosition);
			
			// A non-empty status blocks another screenshot until delayClear empties it.
			_status = "UPLOADING PHOTO";
			
		
	}

	private void onImageUploaded(string message)
	{
		_status = "PHOTO UPLOADED";
		
		// Restarting the delay keeps the message up for one second after the latest event.
		StopCoroutine("delayClear");
		StartCoroutine("delayClear");
	}
	
	private IEnumerator delayClear()
	{
		yield return new WaitForSeconds(1);
		_status = string.Empty;
	}
	
	//set user to tag
	private bool photoEnabled(){
			// Photo and frame visibility follow whether a user is set.
			if(_user != null){
					_photo.enabled = true;
					_photoFrame.enabled = true;
					return true;
			}
			else{
					_photo.enabled = false;
					_photoFrame.enabled = false;
					return false;
			}
	}
	
		
		//update
	public void updateFriendPhoto(bool chosen){
			_choosed = chosen;
			
			if(photoEnabled()){
					transform.position = _dummyHead.position;
					transform.eulerAngles = _dummyHead.eulerAngles;
			}
	}
	
	public void userChoosed(Dalvera.Facebook.User user){
		_user = user;
		_photo.material.mainTexture = user.image;
	}
		
	public void watermark(){
		if(_takingScreenshot)
			GUI.Box(new Rect(460,550,200,200),string.Empty,_watermark);
	}
	
	public void clearUser(){
		_user = null;
	}

	/// <summary>
	/// Returns true when the friend is cleared, a friend is picked from the list, or in chosen mode
	/// the Facebook manager is not logged in or initialised; pressing the camera button returns
	/// false.
	/// </summary>
	public bool friendPhotoUI(){
			if(_choosed){ 
					GameManager.instance.fbManager.checkStatus();
					if(!GameManager.instance.fbManager.isLoggedIn || !GameManager.instance.fbManager.isInitialized){
							return true;
					}
			}

				// Camera and clear buttons appear only once a friend is set and the list is
				// closed.
				if(_user != null && !_choosed){
						
						if(GUI.Button(new Rect(120,120,120,120),string.Empty,_cameraStyle)){
								// A new screenshot starts only when no status is showing.
								if(_status == string.Empty)
									StartCoroutine(takeScreenshot());

								return false;
						}
						
							//labels
						GUI.Label(new Rect(240,124,200,120),_status,_uploadingStyle);
						
							if(GUI.Button(new Rect(120,260,120,120),string.Empty,_clearStyle)){
									_user = null;
									return true;
							}
				}

				bool returntype = false;

				if(_choosed){
						GUI.BeginGroup(new Rect(100,120,400,644));
								GUI.Box(new Rect(0,0,400,644),string.Empty);
								// returntype is captured by the lambda, so it is true only if the
								// list calls it before this method returns.
								GameManager.instance.fbManager.ui.taggableFriends(new Rect(-40,2,435,640),0,true,false,
						                                                      (user)=>{
												GameManager.instance.fbManager.sendRequest(new string[1]{user.id},"Teasing Revenge!","I'm gonna to tease you!");
												userChoosed(user);
												returntype = true;
										}
								);

						GUI.EndGroup();
				}

				return returntype;
	}

}
