// The LevelEditor scene, where custom levels are built: the arena (four trickset roots and a
// placement area), the editor cameras, and a UI root whose MenuManager holds the editor menu (the
// trick palette, one drop zone and one button per trickset, save and test) and the editor's dialogs.
using System;
using System.Collections.Generic;
using System.Reflection;
using CYVATRA.UI.Menu;
using elbeRo.UI.Window;
using UnityEngine;
using static Host.Blanks;

namespace Host
{
    public static class LevelEditorScene
    {
        private static readonly string[] Dialogs =
        {
            "CYVATRA.LevelEditor.UI.Dialogues.ErrorMessageDialogue",
            "CYVATRA.LevelEditor.UI.Dialogues.UnlockAllEditorItemsDialogue",
            "UIEditorItemLockedDialog",
            "CYVATRA.UI.Dialogues.UIParentalGate",
            "CYVATRA.UI.CameraFade",
            "UIWorldSelectionDialog",
        };

        private static readonly Assembly GameAssembly = typeof(MenuManager).Assembly;

        public static void Build()
        {
            // The arena: the editor world camera, four trickset roots and a placement area (all areas) around the
            // water's surface (y 0, as in the show, which plays the placed positions), which the camera sees from 60
            // in front, as the UI camera sees the UI.
            GameObject worldCamera = new GameObject("LevelEditorWorldCamera", typeof(Camera));
            worldCamera.tag = "MainCamera";
            worldCamera.transform.position = new Vector3(0f, 0f, -60f);
            Component cameras = Add(worldCamera, "LevelEditorWorldCamera");
            if (cameras != null)
            {
                Set(cameras, "arenaCamera", worldCamera.GetComponent<Camera>());
                Set(cameras, "objectCamera", Child(worldCamera.transform, "ObjectCamera").AddComponent<Camera>());
            }
            GameObject arenaObject = new GameObject("Arena");
            Transform[] tricksets = new Transform[4];
            for (int i = 0; i < tricksets.Length; i++) tricksets[i] = Child(arenaObject.transform, "Trickset" + (i + 1)).transform;
            Component arena = Add(arenaObject, "CYVATRA.LevelEditor.Arena");
            if (arena != null) Set(arena, "tricksets", tricksets);
            GameObject area = Child(arenaObject.transform, "PlacementArea");
            area.transform.position = Vector3.zero;
            area.AddComponent<BoxCollider>().size = new Vector3(100f, 40f, 20f); // the placement region: a dragged trick's trigger enters it
            Add(area, "LevelEditorArea");

            GameObject uiRoot = new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));
            // The UI camera: orthographic over the UI's 720 units of height, taking the touches.
            Camera uiCamera = Child(uiRoot.transform, "Camera").AddComponent<Camera>();
            uiCamera.orthographic = true;
            uiCamera.orthographicSize = Screen.height / 2f;
            uiCamera.transform.localPosition = new Vector3(0f, 0f, -60f);
            uiCamera.gameObject.AddComponent<UICamera>();
            List<GameObject> dialogs = new List<GameObject>();
            foreach (string typeName in Dialogs)
            {
                Type type = GameType(typeName);
                GameObject dialog = Child(uiRoot.transform, type.Name);
                dialog.SetActive(false);
                Fill(dialog.AddComponent(type));
                dialogs.Add(dialog);
            }
            // The world dialog's day and night buttons show the choice on their background sprites.
            foreach (string button in new[] { "dayTimeButton", "nightTimeButton" })
                Child(uiRoot.transform.Find("UIWorldSelectionDialog/" + button), "Sprite - Background").AddComponent<UISprite>();

            GameObject manager = Child(uiRoot.transform, "MenuManager");
            GameObject editor = Child(manager.transform, "LevelEditor");
            editor.SetActive(false);
            Type editorType = GameType("UILevelEditorMenu");
            // The palette (at the screen's bottom): a TricksList with its (hidden) item template holding the
            // drag-drop item; a palette item is dragged as a copy, and a placed one's delete button removes it.
            GameObject gridObject = Child(editor.transform, "Grid");
            gridObject.transform.localPosition = new Vector3(0f, -300f, 0f);
            GameObject itemTemplate = Child(gridObject.transform, "TrickItem");
            itemTemplate.AddComponent<BoxCollider>();
            itemTemplate.AddComponent<UIDragScrollView>();
            Component item = Add(itemTemplate, "CYVATRA.LevelEditor.UI.DragDrop.TrickUIItem");
            if (item != null)
            {
                Fill(item);
                // The lock icon keeps full colour while the item is greyed: it carries a saturation of its own.
                Transform lockImage = itemTemplate.transform.Find("lockImage");
                if (lockImage != null) lockImage.gameObject.AddComponent<UISaturation>();
                Set(item, "cloneOnDrag", true);
                GameObject deleteButton = itemTemplate.transform.Find("deleteButton").gameObject;
                deleteButton.SetActive(false);
                Component delete = Add(deleteButton, "UILevelEditorDeleteButton");
                Set(delete, "trickItem", itemTemplate);
                deleteButton.AddComponent<UIButton>().onClick.Add(new EventDelegate((MonoBehaviour)delete, "DeleteTrickItem"));
            }
            Component grid = Add(gridObject, "CYVATRA.LevelEditor.UI.Listings.TricksList");
            if (grid != null) Set(grid, "trickItemPrefab", itemTemplate);
            gridObject.AddComponent<UIGrid>();

            GameObject[] zones = new GameObject[tricksets.Length];
            GameObject[] buttons = new GameObject[tricksets.Length];
            for (int i = 0; i < tricksets.Length; i++)
            {
                zones[i] = Child(editor.transform, "DropZone" + (i + 1));
                buttons[i] = Child(editor.transform, "TricksetButton" + (i + 1));
                buttons[i].AddComponent<BoxCollider>();
            }
            Component menu = editor.AddComponent(editorType);
            Set(menu, "grid", grid);
            Set(menu, "uiDropZones", zones);
            Set(menu, "tricksetButtons", buttons);
            Fill(menu);
            if (item != null) Set(item, "levelEditorMenu", menu);
            GameObject loading = Child(manager.transform, "LoadingScreen");
            loading.SetActive(false);
            Type loadingType = GameType("CYVATRA.UI.Menu.UILoadingScreenMenu");
            Fill(loading.AddComponent(loadingType));

            MenuManager menuManager = manager.AddComponent<MenuManager>();
            // The callers open the editor menu themselves once the scene is loaded (after choosing what it shows).
            Set(menuManager, "startMenu", string.Empty);
            Set(menuManager, "modalDialogs", dialogs.ToArray());

        }

        /// <summary>
        /// The main menu's editor menus: LevelEditorCreate (my levels with the create button, and a button to the
        /// online listings), LevelEditorNew (the latest levels, and a button to the top-rated ones) and
        /// LevelEditorTopRated, and LevelEditorLoad (from LevelEditorNew: a level's id typed and submitted). Each grid has its item
        /// template beside it (hidden by the grid); a level item plays or edits the custom level of the editor world.
        /// </summary>
        public static void CompleteMainMenu()
        {
            GameObject manager = GameObject.Find("MenuManager");
            Transform create = manager != null ? manager.transform.Find("LevelEditorCreate") : null;
            Transform browse = manager != null ? manager.transform.Find("LevelEditorNew") : null;
            Transform topRated = manager != null ? manager.transform.Find("LevelEditorTopRated") : null;
            Transform load = manager != null ? manager.transform.Find("LevelEditorLoad") : null;
            if (create == null || browse == null || topRated == null || load == null) return;
            UnityEngine.Object customLevel = Resources.Load("LevelEditor/CustomLevel");

            Component myLevels = ListGrid(create, "MyLevels", "LevelEditorGridMyLevels", "myLevelPrefab", "LevelEditorUIItemMyLevel", customLevel);
            GameObject slot = Child(create, "SlotItem");
            slot.AddComponent<UIDragScrollView>();
            Add(slot, "LevelEditorSlotItem");
            GameObject button = Child(create, "createButton");
            button.AddComponent<BoxCollider>();
            Component createButton = Add(button, "UILevelEditorCreate");
            if (createButton != null) Fill(createButton);
            if (myLevels != null)
            {
                Set(myLevels, "slotPrefab", slot);
                Set(myLevels, "createButton", createButton);
            }
            MenuButton(create, "browseButton", "LevelEditorNew");

            ListGrid(browse, "Latest", "LevelEditorGridLatest", "levelPrefab", "LevelEditorUIItemLatest", customLevel);
            MenuButton(browse, "topRatedButton", "LevelEditorTopRated");
            ListGrid(topRated, "TopRated", "LevelEditorGridTopRated", "levelPrefab", "LevelEditorUIItemLatest", customLevel);
            MenuButton(browse, "loadButton", "LevelEditorLoad");
            UIInput input = Child(load, "inputField").AddComponent<UIInput>();
            input.label = Child(input.transform, "label").AddComponent<UILabel>();
            GameObject submit = Child(load, "submitButton");
            submit.AddComponent<BoxCollider>();
            Component loadById = Add(load.gameObject, "LevelEditorGridLoad");
            Set(loadById, "inputField", input);
            Set(loadById, "submitButton", submit);
            Set(loadById, "customLevel", customLevel);
            input.onSubmit.Add(new EventDelegate((MonoBehaviour)loadById, "HandleInputFieldSubmission"));
        }

        /// <summary>The show's end of a downloaded level (CustomLevelComplete): the like and dislike buttons in one
        /// group, proceed and retry in the other (shown once the level is rated).</summary>
        public static void CompleteFreeShow()
        {
            GameObject manager = GameObject.Find("MenuManager");
            Transform complete = manager != null ? manager.transform.Find("CustomLevelComplete") : null;
            if (complete == null) return;
            foreach (string[] group in new[] { new[] { "likeButtons", "likeButton", "dislikeButton" }, new[] { "controlButtons", "proceedButton", "retryButton" } })
            {
                complete.Find(group[1]).SetParent(complete.Find(group[0]), false);
                complete.Find(group[2]).SetParent(complete.Find(group[0]), false);
            }
        }

        private static void MenuButton(Transform menu, string name, string nextMenu)
        {
            GameObject button = Child(menu, name);
            button.AddComponent<BoxCollider>();
            Set(button.AddComponent<SwitchMenuButton>(), "Menu", nextMenu);
        }

        /// <summary>A scroll view holding a grid of that class, with its item template (an item of that class) beside the grid.</summary>
        private static Component ListGrid(Transform menu, string name, string gridType, string prefabField, string itemType, UnityEngine.Object customLevel)
        {
            GameObject view = Child(menu, name);
            view.AddComponent<UIPanel>();
            view.AddComponent<UIScrollView>();
            GameObject template = Child(view.transform, name + "Item");
            template.AddComponent<BoxCollider>();
            template.AddComponent<UIDragScrollView>();
            Component item = Add(template, itemType);
            if (item != null)
            {
                Fill(item);
                Set(item, "customLevel", customLevel);
            }
            GameObject gridObject = Child(view.transform, "Grid");
            gridObject.AddComponent<UIGrid>();
            Component grid = Add(gridObject, gridType);
            if (grid != null) Set(grid, prefabField, template);
            return grid;
        }

        /// <summary>The game component of that class on the object.</summary>
        private static Component Add(GameObject go, string typeName)
        {
            return go.AddComponent(GameType(typeName));
        }

        /// <summary>Blank widgets for the component's empty serialized references, as the main menu's builder gives them.</summary>
        private static void Fill(Component component)
        {
            Blanks.Fill(component, GameParts.Verified);
        }
    }
}
