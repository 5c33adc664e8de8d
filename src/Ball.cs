/*
 * A ball weapon: one instance is a spawner holding the list of spawned balls, and each spawned
 * ball gets its own copy of this component carrying the shared force and dummy. A left click casts
 * a ray from the main camera and spawns a ball where it hits. On every collision a ball is flung
 * along the contact normal, and touching the dummy makes the dummy draggable.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ball : MonoBehaviour {

		private float _force;
		private GameObject _ballObj;
		private Transform _dummy;

		//balls
		private List<Ball> _balls;

		/// <summary>
		/// The returned spawner object has no mesh of its own; only balls made through CreateBall
		/// are copies of ballObj.
		/// </summary>
		public static Ball CreateBallWeapon(GameObject ballObj,Transform dummy,int force = 12){
				GameObject obj = new GameObject	("BallWeapon");
				Ball weapon = obj.AddComponent<Ball>();

				weapon._force = force;
				weapon._dummy = dummy;

				weapon._balls = new List<Ball>();
				weapon._ballObj = ballObj;

				return weapon;
		}

		public void CreateBall(Vector3 pos){
				GameObject obj = Instantiate(_ballObj) as GameObject;
				obj.transform.localPosition = pos;
				Ball ballScript = obj.AddComponent<Ball>();
				ballScript._dummy =_dummy;
				ballScript._force = _force;
				obj.name = "Ball";
				_balls.Add(ballScript);
		}


		//Update
		public bool updateBalls(){
				// A click spawns a ball where the ray hits; a miss spawns none.
				if(Input.GetMouseButtonDown(0) && _balls.Count <= 20){
						RaycastHit hit = new RaycastHit();
						Ray touchedArea = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x,Input.mousePosition.y,0));
						// The ray reaches at most 1000 units, and the count check above lets the
						// list grow to 21 balls before clicks stop spawning.
						if(Physics.Raycast(touchedArea, out hit,1000)){
								CreateBall(hit.point);
						}
				}

			return false;
		}
		public void destroyBalls(){
				if(_balls.Count > 0){
					// Walking backwards keeps the indices still to be visited valid as entries are
					// removed.
					for(int i = _balls.Count -1; i >= 0; i--){
							Destroy(_balls[i].gameObject);
							_balls.Remove(_balls[i]);
					}
				}
		}

		void OnCollisionEnter(Collision collision){

			// IsChildOf is also true for _dummy itself, so hitting either the root or any of its
			// bones counts.
			if(collision.collider && collision.collider.transform.IsChildOf(_dummy)){
					_dummy.GetComponent<Dummy>().makeDraggable();
			}

			// Velocity is replaced rather than added: the ball leaves along the first contact's
			// normal at _force units per second, 12 by default.
			rigidbody.velocity = collision.contacts[0].normal * _force;
		}

}
