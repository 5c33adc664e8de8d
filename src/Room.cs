/*
 * Sizes and places six wall transforms and the main camera from what the camera sees at a set
 * depth. getRoomSize maps the lower-left and upper-right viewport corners at that depth into world
 * space and derives each wall's scale and position from those two points. Start applies the result
 * once through UpdateRoomSize. setTexture and updateTextures put a texture on the first wall's
 * shared material, either stretched once or tiled by a scale derived from the room size.
 */
using UnityEngine;

public class Room : MonoBehaviour {
	/// <summary>
	/// Indexed 0 to 5 as bottom, top, left, right, back, front, and must hold at least six entries.
	/// </summary>
	public Transform[] walls;
	[System.Serializable]
	public class RoomProperties{
		public WallProperties bottom;
		public WallProperties top;
		public WallProperties back;
		public WallProperties left;
		public WallProperties right;
		public WallProperties front;
		public WallProperties camera;
		public Vector2 textureScale;
		public RoomProperties(){
			bottom = new WallProperties();
			top = new WallProperties();
			back = new WallProperties();
			left = new WallProperties();
			right = new WallProperties();
			front = new WallProperties();
			camera = new WallProperties();
		}
	}
	[System.Serializable]
	public class WallProperties{
		public Vector3 position;
		public Vector3 scale;
	}
	
	void Start () {
		UpdateRoomSize();
	}

	public RoomProperties getRoomSize(float distance = 2.25f, Camera camera = null) {

		// Negated so the viewport z is negative; the default 2.25 becomes -2.25.
		distance = -distance;
		if (!camera) {
			camera = Camera.main;
		}

		Vector3 viewSize = Vector3.zero, worldSize = Vector3.zero, viewSizeTop = Vector3.zero;

		viewSize.Set(0, 0, distance); // lower left corner of screen
		worldSize = camera.ViewportToWorldPoint(viewSize);

		viewSize.Set(1, 1, distance); // upper right corner of screen
		viewSizeTop = camera.ViewportToWorldPoint(viewSize);


		RoomProperties roomProperties = new RoomProperties();
		// Bottom, top, back and front share width worldSize.x - viewSizeTop.x and height
		// worldSize.y; left and right are square at worldSize.y. Bottom's position is never set,
		// so it stays at the origin.
		roomProperties.bottom.scale = new Vector3(worldSize.x - viewSizeTop.x, worldSize.y, 1);
		roomProperties.top.scale =  new Vector3(worldSize.x - viewSizeTop.x, worldSize.y, 1);
		roomProperties.back.scale =  new Vector3(worldSize.x - viewSizeTop.x, worldSize.y, 1);
		roomProperties.front.scale  = new Vector3(worldSize.x - viewSizeTop.x, worldSize.y, 1);
		roomProperties.left.scale  = new Vector3(worldSize.y, worldSize.y, 1);
		roomProperties.right.scale  = new Vector3(worldSize.y, worldSize.y, 1);

		roomProperties.top.position = new Vector3(0, worldSize.y, 0);
		roomProperties.back.position = new Vector3(0, worldSize.y / 2.0f, worldSize.y / 2.0f);
		roomProperties.front.position = new Vector3(0, worldSize.y / 2.0f, -worldSize.y / 2.0f);
		roomProperties.left.position = new Vector3(-worldSize.x, worldSize.y / 2.0f, 0);
		roomProperties.right.position = new Vector3(worldSize.x, worldSize.y / 2.0f, 0);
		// The camera is centred at half the difference of the two corner heights and moved back by
		// half the room height beyond distance.
		roomProperties.camera.position =  new Vector3(0, (worldSize.y - viewSizeTop.y)/2, distance - worldSize.y / 2.0f);
		// Divides by the negated distance; for example a front width of 4 with distance -2.25
		// gives about -1.78.
		roomProperties.textureScale =  new Vector2(roomProperties.front.scale.x / distance, roomProperties.front.scale.y / distance);

		return roomProperties;
	}
	
	private void UpdateRoomSize () {

		RoomProperties roomSize = getRoomSize();

		//scale
		walls[0].localScale = roomSize.bottom.scale;
		walls[1].localScale = roomSize.top.scale;
		walls[2].localScale = roomSize.left.scale;
		walls[3].localScale = roomSize.right.scale;
		walls[4].localScale = roomSize.back.scale;
		walls[5].localScale = roomSize.front.scale;
		
		//position
		walls[0].localPosition = roomSize.bottom.position;
		walls[1].localPosition = roomSize.top.position;
		walls[2].localPosition = roomSize.left.position;
		walls[3].localPosition = roomSize.right.position;
		walls[4].localPosition = roomSize.back.position;
		walls[5].localPosition = roomSize.front.position;
		
		//camera pos (top-bottom)
		Camera.main.transform.localPosition = roomSize.camera.position;
	}
	
	public void setTexture(Texture2D texture, bool stretch){

		RoomProperties roomSize = getRoomSize();
		// The material is shared, so the texture appears on every renderer that uses it.
		walls[0].renderer.sharedMaterial.mainTexture = texture;
		updateTextures(roomSize.textureScale, stretch);		
	}

	public void updateTextures(Vector2 scale, bool stretch = false){
		// Stretch uses a scale of 1 by 1, one copy across the surface; otherwise the given scale
		// sets the tiling.
		if(stretch == true){
			walls[0].renderer.sharedMaterial.SetTextureScale("_MainTex", new Vector2(1, 1));
		}else{
			walls[0].renderer.sharedMaterial.SetTextureScale("_MainTex", scale);
		}
	}
}
