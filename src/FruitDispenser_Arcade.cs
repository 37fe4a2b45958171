/*
 * Launches pooled fruit and bomb objects upward from this object's position, and returns fruit to
 * the pool when it enters this object's trigger. Awake picks one of four difficulty presets that
 * set gravity, a launch-power factor and the launch interval, then schedules a coloured-banana
 * launch every 5 seconds. Update spawns one fruit on the first unpaused frame, waits out the
 * 3-second timer, then calls FireUp every fTime seconds to launch a bomb or one to three fruits.
 * Spawn and SpawnColorBanana share the last x position through SharedSettings.positionX and the z
 * field, so consecutive launches land apart.
 */
using UnityEngine;

public class FruitDispenser_Arcade : MonoBehaviour
{
		public AudioClip sfx;
		/// <summary>
		/// The shown code only reads this; while it is true, Update, adjustGame, FireUp and
		/// SpawnColorBanana launch nothing.
		/// </summary>
		public bool pause = false;
		/// <summary>
		/// Becomes true once the initial countdown ends; from then on timer counts down to the next
		/// FireUp.
		/// </summary>
		private bool started = false;
		/// <summary>
		/// Scales launch speed against the preset gravity so peak height stays near k²·g·m²/2; g·m²
		/// is 2, 2.04, 1.96 and 1.95 for the four presets.
		/// </summary>
		private float powerMod = 0;
		/// <summary>
		/// Depth offset of the next launch, shared by Spawn and SpawnColorBanana so that successive
		/// objects sit at different depths.
		/// </summary>
		private float z = -6.5f;

		public int iLifeLose = 0;
		/// <summary>
		/// Seconds before the first FireUp; afterwards it is reset to fTime on each launch.
		/// </summary>
		public float timer = 3;

		private int  iNumber = 1;
		public AudioClip shuiGuoDiaLuoSound;//水果掉落的提示声音

		public AudioClip shengliSound;//胜利或者雪花的声音提示


		/// <summary>
		/// 1 while the opening single fruit is still owed; adjustGame spawns it and clears this to
		/// 0.
		/// </summary>
		public byte gameDispenserFirst = 1;     
		/// <summary>
		/// Set in Awake, so it refers to the most recently awakened dispenser.
		/// </summary>
		static public FruitDispenser_Arcade _inist;
		PathologicalGames.SpawnPool fruitSpawnPool;
		
		/// <summary>
		/// True only until the first Spawn(false), which takes its fruit index from
		/// SharedSettings.scenceStart instead of a random roll.
		/// </summary>
		private bool bStart;

		/// <summary>
		/// Interval between FireUp calls after the first; rolled once in Awake and not changed
		/// afterwards.
		/// </summary>
		private float fTime = 1.0f;
		/// <summary>
		/// Awake clears this; when it is true, FireUp drops four free-falling fruit instead of
		/// launching.
		/// </summary>
		public bool bSpawnFruitOnly;


		void Awake()
		{
				_inist = this;
				bSpawnFruitOnly = false;
				bStart = true;
				// Int Range(1, 5) excludes 5, so difficulty is 1..4 and one branch always runs; each branch
				// reseeds the global generator, so the rolls after this point repeat for that
				// difficulty.
				int difficulty = UnityEngine.Random.Range(1,5);
				if (difficulty == 1) {  
					UnityEngine.Random.seed = 356355;
					UnityEngine.Physics.gravity = new Vector3 (0, -2f, 0);
						powerMod = 1f;
						SharedSettings.LoadLevel = 1;
						fTime = Random.Range (0.6f, 1);
				} else if (difficulty == 2) {
					UnityEngine.Random.seed = 12411245;
					UnityEngine.Physics.gravity = new Vector3 (0, -3f, 0);
						powerMod = 0.825f;
					fTime = Random.Range (0.6f, 1.2f);
				} else if (difficulty == 3) {
					UnityEngine.Random.seed = 898979;
					UnityEngine.Physics.gravity = new Vector3 (0, -4f, 0);
						powerMod = 0.7f;  				
					fTime = Random.Range (0.6f, 1.2f);
				} else if (difficulty == 4) {					
					UnityEngine.Random.seed = 64223459;
					UnityEngine.Physics.gravity = new Vector3 (0, -5f, 0);
						powerMod = 0.625f;
					fTime = Random.Range (0.6f, 1.2f);
				}
				// Queues the single opening fruit for adjustGame on the first unpaused frame.
				gameDispenserFirst = 1;
				// Every Spawn helper below draws from this pool, and fruitReback returns objects
				// to it.
				fruitSpawnPool = PathologicalGames.PoolManager.Pools["fruitPool"];  
				// Counts scene starts; Spawn uses this count as the fruit index of the first fruit
				// in the scene.
				SharedSettings.scenceStart ++;
		
				// First call after 5 seconds, then every 5 seconds; calls that happen while paused
				// return at once.
				InvokeRepeating ("SpawnColorBanana", 5, 5);
		}

		void SpawnColorBanana()
		{
				if (pause)
						return;

				GameObject thisObj = null;
				// The int Range(0, 3) gives 0 to 2, so each colour is equally likely and a branch
				// always runs; the names match the list in OnTriggerEnter.
				byte num = (byte)UnityEngine.Random.Range (0, 3);
				if (num == 0) {
						thisObj = SpawnBananaBlue ();  
						thisObj.name = "BananaBlue";
				} else if (num == 1) {
						thisObj = SpawnBananaGreen ();  
						thisObj.name = "BananaGreen";
				} else if (num == 2) {
						thisObj = SpawnBananaRed ();  
						thisObj.name = "BananaRed";
				}
				float x = UnityEngine.Random.Range (-2f, 2f);
				// A roll within 1.5 of the previous x is pushed to previous + 0.8, wrapping to -2
				// past 2; e.g. previous 1.5, roll 1.0 gives 2.3, which wraps to -2.
				if (Mathf.Abs (SharedSettings.positionX - x) < 1.5f)
						x = SharedSettings.positionX + 0.8f;      
				if (x > 2)
						x = -2;
				SharedSettings.positionX = x;            
				// Each launch steps 0.2 further in z, cycling from -6.5 through -7.3 and back to
				// -6.5 when -7.5 is reached; the float steps land just short of -7.5, hence -7.4.
				z -= 0.2f;
				if (z < -7.4f) {
						z = -6.5f;   
				}
				// E.g. difficulty 1 with a roll of 1.8: 1.8 × 2 × 1.5 × 1 = 5.4; difficulty 4: 1.8
				// × 5 × 1.5 × 0.625 ≈ 8.44.
				float speed = UnityEngine.Random.Range (1.7f, 1.9f) * -Physics.gravity.y * 1.5f * powerMod;
				// The horizontal part has the opposite sign to x, so objects launched off-centre
				// drift back toward the middle; at x = -2 it is at most 0.05.
				Vector3 direction = new Vector3 (-x * 0.05f * UnityEngine.Random.Range (0.1f, 0.5f), UnityEngine.Random.Range (0.9f, 1.0f), 0);      
				direction.z = 0;

				thisObj.transform.position = transform.position + new Vector3 (SharedSettings.positionX, 0, z);
				thisObj.transform.rotation = UnityEngine.Random.rotation;
				thisObj.GetComponent<Rigidbody> ().velocity = direction * speed;
				GetComponent<AudioSource> ().PlayOneShot (sfx, 1.0f);
				// The random impulse torque makes each launched object spin.
				thisObj.GetComponent<Rigidbody> ().AddTorque (UnityEngine.Random.onUnitSphere * 0.2f, ForceMode.Impulse); 				
		}

		void adjustGame()
		{
				if (pause)
						return;
				// Runs once per scene, on the first unpaused frame, because the flag is cleared
				// straight after the spawn.
				if(gameDispenserFirst == 1)
				{
					Spawn (false);
					gameDispenserFirst = 0;
				}
		}

		void Update ()
		{
				// Called before the pause check, but it checks pause itself.
				adjustGame ();

				if (pause)
						return;

				timer -= Time.deltaTime;
				// Clamping timer to 0 lets the block below fire on the same frame that the
				// countdown ends.
				if (timer <= 0 && !started) {
						timer = 0;		
						started = true;
				}

				if (started && timer <= 0) {
						FireUp ();
						timer = fTime;
				}
		}

		void SpawnFruitOnly()
		{
				GameObject thisObj = null;

				// Gives 0 to 18; both 17 and 18 are Watermelon, so a watermelon comes up 2 times
				// in 19.
				byte num = (byte)UnityEngine.Random.Range (0, 19);
				if (num == 0) {
						thisObj = SpawnAppleGreen ();  
						thisObj.name = "AppleGreen";
				} else if (num == 1) {
						thisObj = SpawnAppleRed ();  
						thisObj.name = "AppleRed";		
				} else if (num == 2) {
						thisObj = SpawnAvocadoBlack ();  
						thisObj.name = "AvocadoBlack";
				} else if (num == 3) {
						thisObj = SpawnAvocadoGray ();  
						thisObj.name = "AvocadoGray";
				} else if (num == 4) {
						thisObj = SpawnBanana ();  
						thisObj.name = "Banana";
				} else if (num == 5) {
						thisObj = SpawnBananaBright ();  
						thisObj.name = "BananaBright";
				} else if (num == 6) {
						thisObj = SpawnGrapefruitRed ();  
						thisObj.name = "GrapefruitRed";
				} else if (num == 7) {
						thisObj = SpawnGrapefruitYellow ();
						thisObj.name = "GrapefruitYellow";
				} else if (num == 8) {
						thisObj = SpawnKiwi ();    
						thisObj.name = "Kiwi";
				} else if (num == 9) {
						thisObj = SpawnKiwiBright ();   
						thisObj.name = "KiwiBright";
				} else if (num == 10) {
						thisObj = SpawnLemon ();  
						thisObj.name = "Lemon";
				} else if (num == 11) {
						thisObj = SpawnOrange ();   
						thisObj.name = "Orange";
				} else if (num == 12) {
						thisObj = SpawnOrangeBright ();   
						thisObj.name = "OrangeBright";
				} else if (num == 13) {
						thisObj = SpawnPear ();    
						thisObj.name = "Pear";
				} else if (num == 14) {
						thisObj = SpawnPineapple ();   
						thisObj.name = "Pineapple";
				} else if (num == 15) {
						thisObj = SpawnStrawberry ();   
						thisObj.name = "Strawberry";
				} else if (num == 16) {
						thisObj = SpawnTomato ();    
						thisObj.name = "Tomato";
				} else if (num == 17) {
						thisObj = SpawnWatermelon ();  
						thisObj.name = "Watermelon";
				} else if (num == 18) {
						thisObj = SpawnWatermelon ();  
						thisObj.name = "Watermelon";
				}
				// Placed in world space at y = 3, z = -2 rather than relative to the dispenser,
				// and no velocity or torque is applied, unlike in Spawn.
				thisObj.transform.position = new Vector3 (Random.Range (-2.5f, 2.5f), 3, -2);
				GetComponent<AudioSource> ().PlayOneShot (sfx, 1.0f);
		}

		void Spawn(bool isbomb)
		{
				float x = UnityEngine.Random.Range (-2f, 2f);
				if (Mathf.Abs (SharedSettings.positionX - x) < 1.5f)
						x = SharedSettings.positionX + 0.8f;      
				if (x > 2)
						x = -2;
				SharedSettings.positionX = x;            
				z -= 0.2f;
				if (z < -7.4f) {
						z = -6.5f;   
				}
				GameObject thisObj = null;
				if (!isbomb) {
						
						byte num = 0;
						// E.g. on the fourth scene start scenceStart is 4 after Awake, so the
						// first fruit is a Banana.
						if (bStart) {
								bStart = false;
								// Folds the count back into the 0 to 18 index range; e.g. 18
								// becomes 0, which is AppleGreen.
								if (SharedSettings.scenceStart > 17)
										SharedSettings.scenceStart = 18 - SharedSettings.scenceStart;
								num = (byte)SharedSettings.scenceStart;
						} else {
								num = (byte)UnityEngine.Random.Range (0, 19);
						}
						if (num == 0) {
								thisObj = SpawnAppleGreen ();  
								thisObj.name = "AppleGreen";
						} else if (num == 1) {
								thisObj = SpawnAppleRed ();  
								thisObj.name = "AppleRed";		
						} else if (num == 2) {
								thisObj = SpawnAvocadoBlack ();  
								thisObj.name = "AvocadoBlack";
						} else if (num == 3) {
								thisObj = SpawnAvocadoGray ();  
								thisObj.name = "AvocadoGray";
						} else if (num == 4) {
								thisObj = SpawnBanana ();  
								thisObj.name = "Banana";
						} else if (num == 5) {
								thisObj = SpawnBananaBright ();  
								thisObj.name = "BananaBright";
						} else if (num == 6) {
								thisObj = SpawnGrapefruitRed ();  
								thisObj.name = "GrapefruitRed";
						} else if (num == 7) {
								thisObj = SpawnGrapefruitYellow ();
								thisObj.name = "GrapefruitYellow";
						} else if (num == 8) {
								thisObj = SpawnKiwi ();    
								thisObj.name = "Kiwi";
						} else if (num == 9) {
								thisObj = SpawnKiwiBright ();   
								thisObj.name = "KiwiBright";
						} else if (num == 10) {
								thisObj = SpawnLemon ();  
								thisObj.name = "Lemon";
						} else if (num == 11) {
								thisObj = SpawnOrange ();   
								thisObj.name = "Orange";
						} else if (num == 12) {
								thisObj = SpawnOrangeBright ();   
								thisObj.name = "OrangeBright";
						} else if (num == 13) {
								thisObj = SpawnPear ();    
								thisObj.name = "Pear";
						} else if (num == 14) {
								thisObj = SpawnPineapple ();   
								thisObj.name = "Pineapple";
						} else if (num == 15) {
								thisObj = SpawnStrawberry ();   
								thisObj.name = "Strawberry";
						} else if (num == 16) {
								thisObj = SpawnTomato ();    
								thisObj.name = "Tomato";
						} else if (num == 17) {
								thisObj = SpawnWatermelon ();  
								thisObj.name = "Watermelon";
						} else if (num == 18) {
								thisObj = SpawnWatermelon ();  
								thisObj.name = "Watermelon";
						}
						thisObj.transform.position = transform.position + new Vector3 (SharedSettings.positionX, 0, z);
						thisObj.transform.rotation = UnityEngine.Random.rotation;
				} else {
						// The name "bomb" is not in the OnTriggerEnter fruit list, so a bomb
						// reaching the trigger goes to fruitPartReback.
						thisObj = SpawnBomb ();
						thisObj.name = "bomb";
						thisObj.transform.position = transform.position + new Vector3 (SharedSettings.positionX, 0, z);
						thisObj.transform.rotation = UnityEngine.Random.rotation;
				}

				float speed = UnityEngine.Random.Range (1.7f, 1.9f) * -Physics.gravity.y * 1.5f * powerMod;	
				Vector3 direction = new Vector3 (-x * 0.05f * UnityEngine.Random.Range (0.1f, 0.5f), UnityEngine.Random.Range (0.9f, 1.0f), 0);      
				direction.z = 0;
				thisObj.GetComponent<Rigidbody> ().velocity = direction * speed;
				GetComponent<AudioSource> ().PlayOneShot (sfx, 1.0f);
				thisObj.GetComponent<Rigidbody> ().AddTorque (UnityEngine.Random.onUnitSphere * 0.2f, ForceMode.Impulse);
		}

		void FireUp ()
		{
				if (pause)
						return;

				if(bSpawnFruitOnly)
				{			
					SpawnFruitOnly ();
					SpawnFruitOnly ();
					SpawnFruitOnly ();
					SpawnFruitOnly ();
				}	
				else
				{
					
					// Range(1, 10) gives 1 to 9, so 8 or 9, a 2 in 9 chance, takes the bomb
					// branch.
					if (UnityEngine.Random.Range (1, 10) > 7) {
							print("SharedSettings.strMode: " + SharedSettings.strMode);
							// In RELAX mode the bomb roll gives no launch at all for that tick.
							if(SharedSettings.strMode == "RELAX")
								return;
							
							Spawn (true);
					} else {      

							// Gives 1 to 5: 5 launches three fruit, 2 or 3 launch two, and 1 or 4
							// launch one.
							int count = UnityEngine.Random.Range (1, 6);
							if (count == 5) {
									Spawn (false);
									Spawn (false);
									Spawn (false);
							} else if (count == 2) {
									Spawn (false);
									Spawn (false);
							} else if (count == 3) {
									Spawn (false);
									Spawn (false);
							} else {
									Spawn (false);
							}
					}
				}
		}

		/// <summary>
		/// Anything whose name is in this list goes back to the fruit pool; every other object is
		/// handed to MouseControl_Arcade. The list must match the names assigned when spawning.
		/// </summary>
		void  OnTriggerEnter (Collider other)
		{
			if (other.gameObject.name == "AppleGreen" 
				|| other.gameObject.name == "AppleRed" 
				|| other.gameObject.name == "AvocadoBlack" 
				|| other.gameObject.name == "AvocadoGray" 
				|| other.gameObject.name == "Banana" 
				|| other.gameObject.name == "BananaBright" 
				|| other.gameObject.name == "GrapefruitRed" 
				|| other.gameObject.name == "GrapefruitYellow" 
				|| other.gameObject.name == "Kiwi"
				|| other.gameObject.name == "KiwiBright"
				|| other.gameObject.name == "Lemon"
				|| other.gameObject.name == "Orange"
				|| other.gameObject.name == "OrangeBright"
				|| other.gameObject.name == "Pear"
				|| other.gameObject.name == "Pineapple"
				|| other.gameObject.name == "Strawberry"
				|| other.gameObject.name == "Tomato"
				|| other.gameObject.name == "Watermelon"
				|| other.gameObject.name == "BananaRed"
				|| other.gameObject.name == "BananaGreen"
				|| other.gameObject.name == "BananaBlue") {
					fruitReback(other.gameObject);
            } else {
            		MouseControl_Arcade._inist.fruitPartReback(other.gameObject); 
				}
		}
		
		public GameObject  SpawnAppleGreen()
		{
				// Pool keys such as "Apple_Green" differ from the names the callers assign, such
				// as "AppleGreen", and only the assigned names are checked in OnTriggerEnter.
				return fruitSpawnPool.Spawn ("Apple_Green").gameObject;
		}
		
		public GameObject  SpawnAppleRed()
		{  		
			return fruitSpawnPool.Spawn ("Apple_Red").gameObject;
		}
		
		public GameObject  SpawnAvocadoBlack()
		{
		  return fruitSpawnPool.Spawn ("Avocado_Black").gameObject;
		}
		
		public GameObject  SpawnAvocadoGray()
		{
		 return fruitSpawnPool.Spawn ("Avocado_Gray").gameObject;
		}
		
		public  GameObject  SpawnBanana()
		{
		  return fruitSpawnPool.Spawn ("Banana").gameObject;
		}
		public  GameObject  SpawnBananaBlue()
		{
				return fruitSpawnPool.Spawn ("BananaBlue").gameObject;
		}
		public  GameObject  SpawnBananaGreen()
		{
				return fruitSpawnPool.Spawn ("BananaGreen").gameObject;				
		}
		public  GameObject  SpawnBananaRed()
		{
				return fruitSpawnPool.Spawn ("BananaRed").gameObject;				
		}
		
		public  GameObject  SpawnBananaBright()
		{
		 return fruitSpawnPool.Spawn ("Banana_Bright").gameObject;
		}
		
		public GameObject  SpawnGrapefruitRed()
		{
		   return fruitSpawnPool.Spawn ("Grapefruit_Red").gameObject;
		}
		
		public  GameObject  SpawnGrapefruitYellow()
		{
		 return fruitSpawnPool.Spawn ("Grapefruit_Yellow").gameObject;
		}
		public  GameObject  SpawnKiwi()
		{
		  return fruitSpawnPool.Spawn ("Kiwi").gameObject;
		}
		
		public  GameObject  SpawnKiwiBright()
		{
		 return fruitSpawnPool.Spawn ("Kiwi_Bright").gameObject;
		}
		
		public  GameObject  SpawnLemon()
		{
		 return fruitSpawnPool.Spawn ("Lemon").gameObject;
		}
		
		public GameObject  SpawnOrange()
		{
		 return fruitSpawnPool.Spawn ("Orange").gameObject;
		}
		
		public  GameObject  SpawnOrangeBright()
		{
		  return fruitSpawnPool.Spawn ("Orange_Bright").gameObject;
		}
		
		public GameObject SpawnPear()
		{
		 return fruitSpawnPool.Spawn ("Pear").gameObject;
		}
		
		public  GameObject  SpawnPineapple()
		{
		 return fruitSpawnPool.Spawn ("Pineapple").gameObject;
		}
		
		public GameObject  SpawnStrawberry()
		{
		 return fruitSpawnPool.Spawn ("Strawberry").gameObject;
		}
		
		public  GameObject  SpawnTomato()
		{
		 return fruitSpawnPool.Spawn ("Tomato").gameObject;		
		}
		
		public GameObject  SpawnWatermelon()
		{
		  return fruitSpawnPool.Spawn ("Watermelon").gameObject;
		}
		
		private GameObject  SpawnBomb()
		{
		 return fruitSpawnPool.Spawn ("Bomb").gameObject;
		}
		
		public void fruitReback(GameObject obj)
		{
			// Despawns by transform, so the object returns to the pool that Spawn took it from.
			fruitSpawnPool.Despawn (obj.transform);
		}
}
