/*
 * Runs a grid of cake sections over a door. Each section keeps its 56 dots as bits of one long in
 * the saved Progress, and items placed in the door are saved as packed ints. beginInstantiate
 * sizes the grid from the child renderer's bounds and schedules InitiateDoorLoad, which builds or
 * reloads the save data and spawns the items. beginInstantiate2 makes this manager current, and
 * PartSection relies on that for every lookup. Each fixedUpdate walks the carve point toward the
 * character. VerifyDistanceSections then loads sections in a window, clears dots inside the
 * radius, slows the character and triggers the items it reaches.
 */
using UnityEngine;
using System.Collections.Generic;

public class CakePartManager : MonoBehaviour {

	/// <summary>
	/// Indexed [row, column]; its size comes from numSteps, so GetLength(0) is the row count.
	/// </summary>
	public PartSection[,] allParts;
	/// <summary>
	/// Set by beginInstantiate2. PartSection reads the save data, graphics and settings through it,
	/// so sections only work once their manager has been made current.
	/// </summary>
	public static CakePartManager currentManager;
	/// <summary>
	/// Offset added to the character's position to get the point the carving is centred on.
	/// </summary>
	private Vector3 decal = new Vector3(-15, 15, 0);
	public float speedNeededPerBlock;
	public float speedRemovedPerBlock;
	public float speedNeededPerBlockWeaken;
	
	/// <summary>
	/// Bit pattern used when a section still marked -1 (untouched) is loaded or first carved; bit i
	/// stands for the dot at SectionPos[i].
	/// </summary>
	public static long fullChart;

	public int currentStep;

	/// <summary>
	/// Local dot offsets inside one section, halved when placed in Load. Index i is the bit index
	/// in the section's long, and percent divides by 56, the count of entries here.
	/// </summary>
	public static Vector3[] SectionPos = new Vector3[] {
	
		new Vector3(132.0f, -196.6f, -1.0f),
		new Vector3(205.7043f, -238.7952f, -1.0f),
		new Vector3(57.39746f, -238.7952f, -1.0f),
		new Vector3(-17.20264f, -196.6f, -1.0f),
		new Vector3(-239.8318f, -238.7952f, -1.0f),
		new Vector3(-91.5249f, -238.7952f, -1.0f),
		new Vector3(-166.1292f, -196.6f, -1.0f),
		new Vector3(280.0f, -196.6f, -1.0f),
		new Vector3(280.0f, -113.0f, -1.0f),
		new Vector3(-166.1292f, -113.0f, -1.0f),
		new Vector3(-91.5249f, -155.0f, -1.0f),
		new Vector3(-239.8318f, -155.0f, -1.0f),
		new Vector3(-17.20264f, -113.0f, -1.0f),
		new Vector3(57.39746f, -155.0f, -1.0f),
		new Vector3(205.7043f, -155.0f, -1.0f),
		new Vector3(131.1001f, -113.0f, -1.0f),
		new Vector3(131.1001f, 55.0f, -1.0f),
		new Vector3(205.7043f, 13.0f, -1.0f),
		new Vector3(57.39746f, 13.0f, -1.0f),
		new Vector3(-17.20264f, 55.0f, -1.0f),
		new Vector3(-239.8318f, 13.0f, -1.0f),
		new Vector3(-91.5249f, 13.0f, -1.0f),
		new Vector3(-166.1292f, 55.0f, -1.0f),
		new Vector3(280.0f, 55.0f, -1.0f),
		new Vector3(280.0f, -29.0f, -1.0f),
		new Vector3(-166.1292f, -29.0f, -1.0f),
		new Vector3(-91.5249f, -71.0f, -1.0f),
		new Vector3(-239.8318f, -71.0f, -1.0f),
		new Vector3(-17.20264f, -29.0f, -1.0f),
		new Vector3(57.39746f, -71.0f, -1.0f),
		new Vector3(205.7043f, -71.0f, -1.0f),
		new Vector3(131.1001f, -29.0f, -1.0f),
		new Vector3(131.1001f, 139.5f, -1.0f),
		new Vector3(205.7043f, 97.5f, -1.0f),
		new Vector3(57.39746f, 97.5f, -1.0f),
		new Vector3(-17.20264f, 139.5f, -1.0f),
		new Vector3(-239.8318f, 97.5f, -1.0f),
		new Vector3(-91.5249f, 97.5f, -1.0f),
		new Vector3(-166.1292f, 139.5f, -1.0f),
		new Vector3(280.0f, 139.5f, -1.0f),
		new Vector3(280.0f, 223.5f, -1.0f),
		new Vector3(-91.5249f, 181.5f, -1.0f),
		new Vector3(-239.8318f, 181.5f, -1.0f),
		new Vector3(57.39746f, 181.5f, -1.0f),
		new Vector3(205.7043f, 181.5f, -1.0f),
		new Vector3(131.1001f, 223.5f, -1.0f),
		new Vector3(-17.20264f, 223.5f, -1.0f),
		new Vector3(-166.1292f, 223.5f, -1.0f),
		new Vector3(205.7043f, 266.0f, -1.0f),
		new Vector3(57.39746f, 266.0f, -1.0f),
		new Vector3(-91.5249f, 266.0f, -1.0f),
		new Vector3(-239.8318f, 266.0f, -1.0f),
		new Vector3(280.0f, 308.0f, -1.0f),
		new Vector3(131.1001f, 308.0f, -1.0f),
		new Vector3(-17.20264f, 308.0f, -1.0f),
		new Vector3(-166.1292f, 308.0f, -1.0f) };

	/// <summary>
	/// Width and height of one section in world units; dividing a local offset by it gives a grid
	/// index.
	/// </summary>
	public static Vector2 steps = new Vector2(297.4f, 295f);
	public Puppet pup;
	Renderer bounds;
	/// <summary>
	/// x holds the row count and y the column count. Zero means Awake has not run yet.
	/// </summary>
	Vector2 numSteps;
	public DoorGraphics graphics;
	public Progress prog;
	public Dictionary<Transform,int> doorAssetDict;
	public List<Transform> allDoorAssets;
	public bool touchChar;
	/// <summary>
	/// Prefab paths, indexed by a packed item int divided by 100000000.
	/// </summary>
	string[] assetLookup = new string[]{"Doors/DoorBomb","Doors/DoorCash","Doors/DoorChestPiece"};

	void Awake(){
		// Guard so that a call from beginInstantiate and Unity's own Awake don't both run the
		// setup.
		if (numSteps.sqrMagnitude != 0) return;
		pup = this.GetComponentInParent<Puppet>();
		bounds = this.GetComponentInChildren<Renderer>();
		
		// Example: a renderer 2950 high and 2974 wide gives Floor(2950/295) = 10 rows and
		// Floor(2974/297.4) = 10 columns. A partial section at an edge is dropped by the floor.
		numSteps = new Vector2(Mathf.Floor( bounds.bounds.extents.y *2 / steps.y), Mathf.Floor( bounds.bounds.extents.x *2 / steps.x));
		graphics = this.GetComponent<DoorGraphics>();

		prog = SaveObject.Get<Progress>();
	}

	/// <summary>
	/// Needs currentStep and numSteps set first. It builds fresh save data for this step when none
	/// is saved or a new rift is asked for, then rebuilds the spawned items from the saved ints, so
	/// what is shown matches the save.
	/// </summary>
	void InitiateDoorLoad(){
		if (prog.doors.Count <= currentStep || prog.doors[currentStep] == null || prog.newRift)
		{ //Creating new doors:
			//First Creating a normal door without anything
			long[][] doorLayer = new long[(int)numSteps.x][];
			int i = doorLayer.Length;
			while (i-- >0) doorLayer[i] = new long[(int)numSteps.y];
			
			if (prog.newRift)
			{
				bool isBorrowed = false;
				// Pads with nulls so currentStep becomes a valid index. When padding was needed,
				// or the list ends exactly at currentStep, the layer is appended; otherwise the
				// existing entry is replaced.
				while (prog.doors.Count < currentStep)
				{
					prog.doors.Add(null);
					isBorrowed= true;
				}
				if (isBorrowed || prog.doors.Count == currentStep) prog.doors.Add(doorLayer);
				else prog.doors[currentStep] = doorLayer;
			}
			else
			{
				while (prog.doors.Count <= currentStep) prog.doors.Add(null);
				prog.doors[currentStep] = doorLayer;
			}
			
			//Marking every section as untouched:
			i = doorLayer.Length;
			while (i-- >0){
				int j = doorLayer[i].Length;
				while (j-- >0){
					doorLayer[i][j] = -1;
				}
			}
			//Preparing to create a rift:
			if (prog.newRift)
			{
				bool isBorrowed = false;
				// Same padding rule as for prog.doors, so both lists line up by step.
				while (prog.doorAssets.Count < currentStep)
				{
					prog.doorAssets.Add(null);
					isBorrowed= true;
				}
				if (isBorrowed || prog.doorAssets.Count == currentStep) prog.doorAssets.Add(new List<int>());
				else prog.doorAssets[currentStep] = new List<int>();
			}
			else
			{
				while (prog.doorAssets.Count <= currentStep) prog.doorAssets.Add(null);
				prog.doorAssets[currentStep] = new List<int>();
			}
			
			//Actually creating the rift!
			DoorAsset[] doorAssetList = GameHelper.instance.currentLevel.doorAssets[Mathf.Min(GameHelper.instance.currentLevel.doorAssets.Length-1,currentStep)];
			i = doorAssetList.Length;
			while (i-- >0){
				FirstSpawn(doorAssetList[i]);
			}
			
			if (prog.newRift)
			{
				//No longer a new door
				prog.newRift = false;
			}
		}
		
		// Destroys items from an earlier load before rebuilding the list and the map from item to
		// saved int that CheckIfTouchedDoorAsset uses to find the saved entry.
		int k = allDoorAssets.Count;
		while (k-- > 0) //Cleaning the current doors accumulation:
			GameObject.Destroy(allDoorAssets[k].gameObject);
		
		doorAssetDict = new Dictionary<Transform, int>();
		allDoorAssets = new List<Transform>();
		//And Finally! creating the doors from saver file!
		k = prog.doorAssets[currentStep].Count;
		while (k-- > 0){
			SpawnDoorAsset(prog.doorAssets[currentStep][k]);
		}
	}
	
	//Spawning the rift based on one save Int value
	private void SpawnDoorAsset(int savedDoorAsset){
		// Decodes id*100000000 + x*10000 + y. For example, 102503000 gives id 1, x 250 and y 3000,
		// so the item is placed locally at (250, 3000, -6).
		int savedHolder = savedDoorAsset;
		int assetLookupId = savedDoorAsset/100000000;
		
		Transform a = Puppet.instantiate(assetLookup[assetLookupId], null).transform;
		a.parent = transform;
		
		savedDoorAsset -= assetLookupId*100000000;
		int assetposX = savedDoorAsset/10000;
		savedDoorAsset-= assetposX*10000;
		
		Vector3 pos = new Vector3(assetposX, savedDoorAsset, -6);
		a.localPosition = pos;
		
		allDoorAssets.Add(a);
		doorAssetDict.Add(a,savedHolder);
	}
	
	//Spawning the rift the first time, persisting it in save file:
	void FirstSpawn(DoorAsset doorAsset){
		// Picks a random local spot scaled by the asset's min and max percents of the renderer
		// bounds. It then pushes the spot away from already saved items, clamps it and appends the
		// packed int to this step's list.
		Vector3 pos = new Vector3();
		bounds = this.GetComponentInChildren<Renderer>();
		
		pos = new Vector2(Random.Range((bounds.bounds.extents.x - 200) * 2 * doorAsset.minPercent.x, (bounds.bounds.extents.x - 400) * 2 * doorAsset.maxPercent.x ) + 100,Random.Range((bounds.bounds.extents.y - 400) * 2 * doorAsset.minPercent.y, (bounds.bounds.extents.y - 400) * 2 * doorAsset.maxPercent.y ) + 200);
		
		// This step's list, clamped to the last index; InitiateDoorLoad has already added it.
		List<int> positionList = prog.doorAssets[Mathf.Min(prog.doorAssets.Count-1,currentStep)];
		int k = positionList.Count;
		float range = 350;
		while(k-- > 0){
			long posi = positionList[k];
			
			int listAssetLookupId = (int)(posi/100000000);
			posi -= listAssetLookupId*100000000;
			int listAssetposX = (int)(posi/(long)10000);
			posi-= listAssetposX*10000;
			
			// z holds the stored id, so it also counts in the distance check below, while pos.z is
			// still 0 at this point.
			Vector3 difPos = new Vector3(listAssetposX, posi, listAssetLookupId);
			
			// When too close, the spot is moved to exactly range away from that item, the scan
			// restarts over the whole list, and the range shrinks by 50.
			if ((pos - difPos).sqrMagnitude < range*range){
				pos = difPos + (pos -difPos).normalized*range;
				k = positionList.Count;
				range -= 50;
			}
		}
		
		// y is clamped to 100..3800 so it stays inside the four-digit field of the packed int.
		pos.x = Mathf.Max(0,pos.x);
		pos.y = Mathf.Clamp(pos.y,100,3800);
		pos.z = doorAsset.asset;
		
		// Example: asset 1 at (250.7, 3000.2) is stored as 100000000 + 2500000 + 3000 = 102503000;
		// the int casts cut off the fractions.
		prog.doorAssets[Mathf.Min(prog.doorAssets.Count-1,currentStep)].Add(((int)pos.z *100000000) + ((int)pos.x *10000) + ((int)pos.y) );
	}

	private Vector3 lastFrom;

	/// <summary>
	/// Moves the carve point toward the character in steps of half the radius while the gap is over
	/// about 0.71 radius, carving at each stop so a fast move leaves no gaps. The body runs at most
	/// 11 times. Example: radius 100 and a gap of 180 give stops at 50, 100 and 150, then a jump to
	/// the character, since 30 is under 70.7.
	/// </summary>
	public void fixedUpdate(){
		// While true, sections slow the character and items get TouchedByChar.
		touchChar = true;
		// Vector3.zero marks that no earlier point exists.
		if (lastFrom == Vector3.zero) lastFrom = MainChar.instance.transform.position + decal;
		float radius = MainChar.instance.cakeCarveRadius;
		int loops = 10;
		do {
			Vector3 delta = MainChar.instance.transform.position + decal - lastFrom;
			if (delta.sqrMagnitude > radius*radius*0.5f) 
				lastFrom += delta.normalized*radius*0.5f;
			else
				lastFrom = MainChar.instance.transform.position + decal;
			
			VerifyDistanceSections(lastFrom, radius);
			if (lastFrom == MainChar.instance.transform.position + decal) break;
		} while (loops-- >0);
		// The next frame starts one generalSpeed behind the character on x.
		lastFrom = MainChar.instance.transform.position + decal - new Vector3(MainChar.instance.generalSpeed,0,0);
	}

	/// <summary>
	/// Chooses a block of cells, calls InRange on each so it loads and carves, then checks the
	/// items.
	/// </summary>
	public void VerifyDistanceSections(Vector2 from, float radius){

		Vector2 sections = from;
		Vector2 cameraManSections = Cameraman.inst.transform.position - transform.position;
		
		// Moves the point into the manager's local space, shifted by half a section, so dividing
		// by steps gives the nearest cell.
		sections -= (Vector2)transform.position + steps*0.5f;
		
		Vector2 minDistance, maxDistance;
		
		// For the character, the window follows the camera: from 800 left and 550 below to 1100
		// right and 700 above. Otherwise it is the radius plus 300 around the point.
		if (touchChar){
			minDistance = cameraManSections - new Vector2(800f,550);
			maxDistance = cameraManSections + new Vector2(1100f,700);
		}else{
			minDistance = sections - new Vector2(radius + 300, radius + 300);
			maxDistance = sections + new Vector2(radius + 300, radius + 300);
		}
		
		int ySize = allParts.GetLength(0);
		int xSize = allParts.GetLength(1);
		
		// Rounded to cells and clamped to [0, size]. The loops treat max as exclusive, so a clamp
		// to size stays inside the array. Example: a min x of 600 gives Round(600/297.4) = 2.
		minDistance.x = Mathf.Clamp(Mathf.Round(minDistance.x / steps.x), 0, xSize);
		minDistance.y = Mathf.Clamp(Mathf.Round(minDistance.y / steps.y), 0, ySize);
		maxDistance.x = Mathf.Clamp(Mathf.Round(maxDistance.x / steps.x), 0, xSize);
		maxDistance.y = Mathf.Clamp(Mathf.Round(maxDistance.y / steps.y), 0, ySize);
		
		int cW = (int)maxDistance.x;
		int cWi = (int)minDistance.x;
		int cHi = (int)minDistance.y;
		while(cW-- > cWi){
			int cH = (int)maxDistance.y;
			while(cH-- > cHi){
				PartSection a = allParts[cH,cW];
				a.InRange(from, radius);
			}
		}
		
		CheckIfTouchedDoorAsset(from,radius);
	}
	
	/// <summary>
	/// Items within radius + 120 of the point, in local space, are taken off the saved list, then
	/// off allDoorAssets, and then told by SendMessage.
	/// </summary>
	private void CheckIfTouchedDoorAsset(Vector2 from, float radius){
		from -= (Vector2)transform.position;
		int i = allDoorAssets.Count;
		
		float radiusSQRT = (radius + 120)*(radius + 120);
		
		while(i-- > 0){
			// Touched handlers can call back into this method and shrink the list, so the index is
			// clamped again, and the loop ends if they emptied it.
			i = Mathf.Min(allDoorAssets.Count - 1 ,i);
			if (i < 0) break;
			Vector2 difVect = (Vector2)allDoorAssets[i].localPosition - from;
			
			if (difVect.sqrMagnitude < radiusSQRT){
				Transform a = allDoorAssets[i];
				int currentDoorAssetVersion = doorAssetDict[allDoorAssets[i]];
				// Only a successful removal from the save triggers the item. An item already
				// handled, for example by a nested call, is not triggered twice and does not come
				// back on reload.
				if (prog.doorAssets[currentStep].Remove(currentDoorAssetVersion)){
					allDoorAssets.RemoveAt(i);
					// touchChar is cleared while the handler runs. A carve it starts, as
					// CashInDoor's does, then uses the radius window, doesn't slow the character,
					// and sends Touched to any item it reaches.
					if (touchChar){
						touchChar = false;
						a.SendMessage("TouchedByChar");
						touchChar = true;
					}else a.SendMessage("Touched");
				}
			}
		}
	}

	void notInAnymore(PartSection sect){
		sect.Unload();
	}
	
	/// <summary>
	/// Runs Awake if needed so numSteps is known, schedules InitiateDoorLoad, stores the step and
	/// speeds, and makes one empty PartSection per cell; nothing loads until InRange.
	/// </summary>
	internal void beginInstantiate(float speedNeededPerBlock, float speedRemovedPerBlock, int currentStep) {
		if (numSteps.sqrMagnitude == 0) Awake();
		PuppetMaster.WaitToDo(InitiateDoorLoad,0,"beginInstanteien");

		this.currentStep = currentStep;

		this.speedNeededPerBlock = speedNeededPerBlock;
		this.speedRemovedPerBlock = speedRemovedPerBlock;
		this.speedNeededPerBlockWeaken = 10;
		allParts = new PartSection[(int)numSteps.x, (int)numSteps.y];
		int i = allParts.GetLength(0);
		while (i-- > 0){
			int j = allParts.GetLength(1);
			while (j-- > 0){
				// PartSection takes column then row, the reverse of the array index.
				allParts[i,j] = new PartSection(j,i);
			}
		}
	}
	
	// The door has come near: its sections are made, and only then does the character's carving reach it.
	public void beginInstantiate2(){
		graphics.StartDoor(transform, allParts);
		currentManager = this;
	}
	
	
	/// <summary>
	/// One minus the mean of every section's remaining share; a never-carved section counts as 1.
	/// Example: sections at 1, 1, 0.5 and 0 give 1 - 2.5/4 = 0.375. An empty grid gives 0/0, so
	/// NaN.
	/// </summary>
	public float percentEaten{
		get{
			float count = 0;
			float total = 0;
			int yMax = allParts.GetLength(0);
			while (yMax-- > 0) {
				int xMax = allParts.GetLength(1);
				while (xMax-- > 0) {
					float a = allParts[yMax, xMax].percent;
					count += a;
					total++;
				}
			}
			return 1 - count / total;
		}
	}
}

/// <summary>
/// One grid cell. It reads and clears its dot bits in the saved long, and while loaded it keeps one
/// Part per remaining dot and the dots in DoorGraphics.
/// </summary>
public class PartSection {
	
	public bool loaded;
	public bool enabled;
	public Vector2 localPosition;
	public string name;
	int x,y;
	Delay myDelay;
	
	public PartSection(int x, int y){
		this.x = x;
		this.y = y;
		// Key for the Unload scheduled in Load; it is unique while y stays under 1000.
		name = (x*1000 + y).ToString();
	}
	
	public Vector2 position { get {return localPosition + (Vector2)CakePartManager.currentManager.transform.position;}}
	List<Part> positions = new List<Part>();
	
	/// <summary>
	/// Caches the row array from the save on first use, so writes go straight into Progress. A
	/// section keeps the array it first saw.
	/// </summary>
	long[] _mySection;
	long[] mySection {
		get {
			if (_mySection == null) _mySection = CakePartManager.currentManager.prog.doors[CakePartManager.currentManager.currentStep][y];
			return _mySection;
		}
	}
	
	/// <summary>
	/// -1 (untouched) reads as 1 and 0 as empty. Otherwise it is set bits over 56, so 28 remaining
	/// dots give 0.5.
	/// </summary>
	public float percent{
		get{
			long thisSection = mySection[x];
			
			if (thisSection == -1) return 1;
			if (thisSection == 0) return 0;
			return NumberOfSetBits((ulong)thisSection) / 56f;
		}
	}
	
	/// <summary>
	/// Counts set bits in parallel: pair sums, then nibble sums, then byte sums added by the
	/// multiply and read from the top byte.
	/// </summary>
	private int NumberOfSetBits(ulong i)
	{
		i = i - ((i >> 1) & 0x5555555555555555UL);
		i = (i & 0x3333333333333333UL) + ((i >> 2) & 0x3333333333333333UL);
		return (int)((unchecked(i + (i >> 4)) & 0xF0F0F0F0F0F0F0FUL) * 0x101010101010101UL >> 56);
	}
	
	//On a step in the door:
	internal void InRange(Vector2 from, float radius) {
		//Making sure to load:
		if (!loaded) Load();
		// myDelay is what GetWaitToDo returned for the Unload name in Load; its time is set to 2
		// on each visit while the section is in the window.
		myDelay.time = 2;
		// Parts are only tested when the section lies within 400 plus the radius of the point.
		if ((position - from).sqrMagnitude < (400 + radius) * (400 + radius))
		{
			VerifyMyParts(from, radius);
		}
	}
	
	//Destruction path:
	private void VerifyMyParts(Vector2 from, float radius) {
		if (MainChar.instance.isDead || !MainChar.instance.inDoorMode) return;
		if (MainChar.instance.inCottonCandy) radius*=1.5f;
		int maxcount = positions.Count;
		Vector2 pos = position;
		bool didDestroy = false;
		// Walks backwards because DestroyPart removes the part from positions.
		while (maxcount-- > 0){
			Part a = positions[maxcount];
			if ((a.position + pos - (Vector2)from).sqrMagnitude < radius*radius){
				didDestroy = true;
				DestroyPart(a);
				//So we just break what we touched ¬_¬
				if (CakePartManager.currentManager.touchChar){
					// Example with riftLevel 0: speedRemovedPerBlock 2, cakecarverpower 0.5 and
					// step 2 give 2 × Max(0.05, 0.5 + 0.5) = 2 per dot.
					float slow = CakePartManager.currentManager.speedRemovedPerBlock;
					if (GameHelper.instance.riftLevel == 0) slow *= Mathf.Max(0.05f,MainChar.instance.cakecarverpower + GameHelper.instance.currentStep*0.25f);
					else slow *= Mathf.Max(0.05f, MainChar.instance.cakecarverpower + 1.25f + GameHelper.instance.riftLevel*GameHelper.riftLevelMultiplier*0.083f);
					if (MainChar.instance.inCottonCandy) slow *= 0.33f;
					//Preventing acceleration
					if (slow < 0) slow = 0.05f;
					MainChar.instance.SlowDown(slow);
				}
			}
		}
		// Graphics are refreshed once per call, not once per dot.
		if (didDestroy){
			CakePartManager.currentManager.graphics.refresh(y,x);
		}
	}
	//It's NOT possible to Re-place a dot in the door once it removed...
	private bool DestroyPart(Part ptr){
		
		long mask = (long)1;
		
		// An untouched section is first set to fullChart, so clearing one bit keeps the others.
		if (mySection[x] == -1)
			mySection[x] = CakePartManager.fullChart;
		
		bool wasSet = (mySection[x] & (mask << ptr.index)) == 0;
		mySection[x] &= ~(mask << (ptr.index & 63));
		//Updating
		CakePartManager.currentManager.graphics.removeDot(y,x,ptr.position);
		positions.Remove(ptr);
		return wasSet;
	}
	
	
	void Enable(){
		enabled = true;
	}
	
	public void OutRange(){
	}
	
	/// <summary>
	/// Schedules Unload under the section's name and reads the bits, with -1 read as fullChart. It
	/// makes a dot and a Part for each set bit i, at SectionPos[i] * 0.5.
	/// </summary>
	void Load(){//Turn-On the door:
		CakePartManager.currentManager.pup.WaitToDo(Unload,1,name,UpdatePhase.Update);
		myDelay = CakePartManager.currentManager.pup.GetWaitToDo(name);
		long thisSection = mySection[x];
		
		if (thisSection == -1) thisSection = CakePartManager.fullChart;
		
		// Example: x 1 and y 0 give (148.7 + 297.4 - 100, 147.5 - 70) = (346.1, 77.5).
		this.localPosition = (Vector2)((Vector3)CakePartManager.steps*0.5f + new Vector3(CakePartManager.steps.x*x,CakePartManager.steps.y*y,-1)
		                               + new Vector3(-100,-70));
		loaded = true;

		long mask = 1;
		
		CakePartManager.currentManager.graphics.StartSection(y,x,localPosition);
		
		int maxSize = CakePartManager.SectionPos.Length;
		while(maxSize-- >0){
			if ((mask << maxSize & thisSection) != 0){
				Vector2 pos = (Vector2)(CakePartManager.SectionPos[maxSize]*0.5f);
				CakePartManager.currentManager.graphics.makeDot(y,x,pos);
				positions.Add(new Part(pos, maxSize));
			}
		}
		CakePartManager.currentManager.graphics.refresh(y,x);
	}
	
	/// <summary>
	/// Drops only the graphics and Parts. The saved bits and cached row stay, so a reload shows
	/// just the dots still left.
	/// </summary>
	public void Unload(){//Unloading (Removing gameObjects)
		CakePartManager.currentManager.graphics.RemoveSection(y,x);
		positions.Clear();
		loaded = false;
	}
	
	
}
	
/// <summary>
/// A dot's offset inside its section and its bit index in the section's long.
/// </summary>
public class Part{
	public Vector2 position;
	public int index;
	public Part(Vector2 position, int index){
		this.position = position;
		this.index = index;		
	}
}
