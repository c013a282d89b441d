/*
 * Shows a menu of shapes, each opened or locked. The states come from a saved binary file, or from
 * defaults with only the first shape opened, which are saved on first run. Clicking or touching an
 * opened shape stores its id in GeneralObject and loads the drag-drop scene. Escape, or releasing
 * a touch that was over the menu button, returns to the main menu. The menu_button_began flag
 * carries the button press from the touch-move handler to the release handler.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

public class ShapeSelectMenu : MonoBehaviour {

	/// <summary>
	/// The file name is joined to the platform path in Start, and the result is stored in filepath
	/// before prepareMenu reads or writes it.
	/// </summary>
	public static string fileName = "gridmenu.dat";
	public static string filepath;

	/// <summary>
	/// Shape ids run from 1 to itemsCount; this count sizes the default data and the opened-shapes
	/// array.
	/// </summary>
	public int itemsCount;
	/// <summary>
	/// Set while a touch that began or moved over the menu button is still on it; releasing while
	/// it is set goes back to the main menu.
	/// </summary>
	private bool menu_button_began;

	private bool isMobile;
	/// <summary>
	/// Maximum raycast distance used by both mouse and touch picking.
	/// </summary>
	private int rayLength = 100;

	public Sprite[] default_buttons;

	IEnumerator Start () {

		// Check if its a mobile device to use touch input
		isMobile = PlatformChecker.IsAndroid() || PlatformChecker.IsIOS();

		// Show the loading for a little while hide action
		GameObject generalOb = HierrachyManager.FindActiveGameObjectWithName("GeneralObject");
		generalOb.GetComponent<GeneralObject>().HideLoadingMenu(0);
		
		GameObject animatedBlackScreen  = HierrachyManager.getDirectChild(generalOb,"animated-black-screen");
		animatedBlackScreen.SetActive(true);
		animatedBlackScreen.GetComponent<Animator>().SetBool("isRunning",true);

		filepath = FileManager.getPlatformPath() +"/" + fileName;

		// Resets the selection to the first shape before any pick happens.
		HierrachyManager.FindActiveGameObjectWithName("GeneralObject").GetComponent<GeneralObject>().drag_dropshape_selectedId = 1;

		prepareMenu();

		yield return 0;	
	}
	
	void Update () {

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			BackToMenu();
		}

		// On mobile only the first touch is examined; the mouse branch runs only on other
		// platforms.
		if(isMobile) {
			if(Input.touches.Length > 0) {
				OnScreenTouches();
			}
			else {
			}
		}
		else {
			if(Input.GetMouseButtonDown(0)) {

				Ray  landingRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit rayInfo = new RaycastHit();
				
				if(Physics.Raycast(landingRay,out rayInfo,rayLength)) {

					string ob_name = rayInfo.collider.gameObject.name;
					if(ob_name == "menu-shape") {
						// Locked shapes ignore clicks.
						if(rayInfo.collider.gameObject.GetComponent<MenuShape>().opened)
						{
							HierrachyManager.FindActiveGameObjectWithName("GeneralObject").GetComponent<GeneralObject>().drag_dropshape_selectedId = rayInfo.collider.gameObject.GetComponent<MenuShape>().id;
							Application.LoadLevel("dragdropLevel");
						}
					}
				}
			}
		}
	}

	void OnScreenTouches()
	{
		Touch firstTouch = Input.GetTouch(0);
		// Began both picks a shape and highlights the button; Moved only updates the highlight.
		if(firstTouch.phase == TouchPhase.Began || firstTouch.phase == TouchPhase.Moved) { 

			Ray landingRay = Camera.main.ScreenPointToRay(firstTouch.position);
			RaycastHit rayInfo = new RaycastHit();
			if(Physics.Raycast(landingRay,out rayInfo,rayLength)) {

				if(firstTouch.phase == TouchPhase.Began) {

					// Handle On Shape
					TouchShapeHandle(rayInfo.collider.gameObject,firstTouch);
					
				}
				else if(firstTouch.phase == TouchPhase.Moved) {
				}
				
				// Handle On Buttons 
				TouchButtonsHandle(rayInfo.collider.gameObject,firstTouch);
			}
			else {
				// A miss passes null, so dragging off into empty space still clears the highlight.
				TouchButtonsHandle(null,firstTouch);
			}

		}
		else if (firstTouch.phase == TouchPhase.Ended || firstTouch.phase == TouchPhase.Canceled) {

			Ray landingRay = Camera.main.ScreenPointToRay(firstTouch.position);
			RaycastHit rayInfo = new RaycastHit();
			if(Physics.Raycast(landingRay,out rayInfo,rayLength)) {

			}

			// Release is handled whether or not the ray hits anything.
			EndButtonsHandle();
		}
	}
	

	////////////// Data Handling //////////////
	void prepareMenu()
	{
		DragDropMenuDataRoot root = null;
		// On first run the defaults are written to disk; later runs load the saved file.
		if(FileManager.IsFileExists(filepath)) {
			root = ReadDataFromBinary(filepath);
		}
		else {
			root = getDefaultData();
			WriteDataToBinary(root,filepath);
		}
		// If applying fails, defaults are applied in memory only; the file on disk is left as it
		// was.
		try {
			applyResult(root);
		}
		catch(Exception ex) {
			Debug.Log("Exception while applying data :" + ex.Message);
			root = getDefaultData();
			applyResult(root);
		}
	}
	/*
	 * Data saving Methods : 
	 */
	void WriteDataToText(string data,string filepath)
	{
		FileManager.WriteToTextFile(filepath,data);
	}
	
	string ReadDataFromText(string filepath)
	{
		string result = FileManager.ReadFromTextFile(filepath);
		return result;
	}

	void WriteDataToBinary(DragDropMenuDataRoot root,string filepath)
	{
		FileManager.WriteToBinaryFile(filepath,root);
	}
	
	DragDropMenuDataRoot ReadDataFromBinary(string filepath)
	{
		DragDropMenuDataRoot result = FileManager.ReadFromBinaryFile<DragDropMenuDataRoot>(filepath);
		return result;
	}
	
	DragDropMenuDataRoot getDefaultData() {
		DragDropMenuDataRoot data = new DragDropMenuDataRoot();

		// With itemsCount 3 this builds ids 1, 2 and 3, with only id 1 OPENED.
		for(int i = 0; i < itemsCount;i++) {
			int id = i+1; // Items ids start from 1

			DragDropMenuShape initData = new DragDropMenuShape();
			initData.status = DragDropMenuShape.Status.CLOSED;
			if(i == 0) {
				initData.status = DragDropMenuShape.Status.OPENED;
			}

			initData.id = id;
			data.data.Add(initData);
		}
		return data;
	}
	
	/// <summary>
	/// Builds a snapshot from the opened flags of the MenuShape objects in the scene rather than
	/// from the file.
	/// </summary>
	DragDropMenuDataRoot getCurrentData() {
		DragDropMenuDataRoot data = new DragDropMenuDataRoot();
		for(int i = 0; i < itemsCount;i++) {
			int id = i+1; // Items ids start from 1

			DragDropMenuShape initData = new DragDropMenuShape();
			initData.status = DragDropMenuShape.Status.CLOSED;

			GameObject menuShapeOb = getMenuShapeObjectById(id);
			MenuShape menuShape = menuShapeOb.GetComponent<MenuShape>();
			
			if(menuShape.opened) {
				initData.status = DragDropMenuShape.Status.OPENED;
			}
			initData.id = id;
			data.data.Add(initData);
		}
		return data;
	}
	
	void applyResult(DragDropMenuDataRoot root)
	{
		if(root == null) {
			return;
		}

		// Indexed by id - 1, so id 3 sets index 2; ids not in the data stay false.
		bool[] dragdropOpendShapes = new bool[itemsCount];

		GeneralObject gob = HierrachyManager.FindActiveGameObjectWithName("GeneralObject").GetComponent<GeneralObject>();
		for(int i = 0; i < root.data.Count;i++) {
			int id = root.data[i].id;

			int status = 0; // 1 is open, 0 is closed
			if(root.data[i].status == DragDropMenuShape.Status.OPENED) {
				status = 1;
			}

			GameObject menuShapeOb = getMenuShapeObjectById(id);

			// Opened shapes also hide their lock child; closed shapes only clear the flag and
			// leave the lock child as it is.
			if(status == 1) {
				dragdropOpendShapes[id-1] = true;
				menuShapeOb.GetComponent<MenuShape>().opened = true;
				HierrachyManager.getDirectChild(menuShapeOb,"menu-shape-lock").SetActive(false);
			}
			else if(status == 0) {
				menuShapeOb.GetComponent<MenuShape>().opened = false;
			}

		}

		// Publishes the opened states on GeneralObject for use outside this menu.
		gob.dragdropOpendShapes = dragdropOpendShapes;
	}
	
	[Serializable]
	public class DragDropMenuDataRoot {

		public List<DragDropMenuShape> data;
		
		public DragDropMenuDataRoot()
		{
			data = new List<DragDropMenuShape>();
		}
	}

	[Serializable]
	public class DragDropMenuShape {

		public enum Status {
			OPENED,
			CLOSED
		};

		public int id;
		public Status status;

		public DragDropMenuShape()
		{
			status = Status.CLOSED;
		}
	}

	////////////// Touch handling methods //////////////
	GameObject getMenuShapeObjectById(int id) {
		// Scans the children of menu-shapes and returns the first whose MenuShape id matches, or
		// null if none does.
		GameObject obs = HierrachyManager.FindActiveGameObjectWithName("menu-shapes");
		int count = obs.transform.childCount;
		for(int i = 0 ; i < count;i++) {
			GameObject menuShapeOb = obs.transform.GetChild(i).gameObject;
			MenuShape menuShape = menuShapeOb.GetComponent<MenuShape>();
			if(menuShape.id == id) {
				return menuShapeOb;
			}
		}
		return null;
	}
	
	void TouchShapeHandle(GameObject ob,Touch touch)
	{
		string ob_name = ob.name;
		if(ob_name == "menu-shape") {
			if(ob.GetComponent<MenuShape>().opened)
			{
				HierrachyManager.FindActiveGameObjectWithName("GeneralObject").GetComponent<GeneralObject>().drag_dropshape_selectedId = ob.GetComponent<MenuShape>().id;
				Application.LoadLevel("dragdropLevel");
			}
		}
	}
	

	void TouchButtonsHandle(GameObject ob,Touch touch)
	{
		// Began and Moved are tracked separately because only a Moved touch can cancel the
		// highlight.
		bool began = (touch.phase == TouchPhase.Began)?true:false;
		bool moved = (touch.phase == TouchPhase.Moved)?true:false;
		bool began_or_moved = began || moved;

		string ob_name = string.Empty;
		if(ob != null)
			 ob_name = ob.name;

		// If hovering on menu-button
		if(ob_name == "menu-button") {
			if(began_or_moved) {
				// The guard turns on the highlight once per press rather than on every frame.
				if(!menu_button_began) {
					HierrachyManager.getDirectChild(ob,"selected-icon-button").SetActive(true);
					menu_button_began = true;
				}
			}
		}
		// If moved away from the menu button, cancel its selection
		else {
			// Only a move away cancels; a touch that begins elsewhere leaves the state unchanged.
			if(moved && menu_button_began) {
				menu_button_began = false;
				HierrachyManager.getDirectChild(GameObject.Find("menu-button"),"selected-icon-button").SetActive(false);
			}
		}
	}
	

	void EndButtonsHandle()
	{
		GameObject ob = null;
		// Returns to the menu only if the press was still on the button when it ended.
		if(menu_button_began == true) {
			menu_button_began = false;
			ob = HierrachyManager.FindActiveGameObjectWithName("menu-button");
			HierrachyManager.getDirectChild(ob,"selected-icon-button").SetActive(false);

			BackToMenu();
		}
	}	

	void BackToMenu() {
		// Coroutines are stopped and the selection is reset to 1 before the main menu loads.
		StopAllCoroutines();
		HierrachyManager.FindActiveGameObjectWithName("GeneralObject").GetComponent<GeneralObject>().drag_dropshape_selectedId = 1;
		Application.LoadLevel("mainMenu");
	}
}
