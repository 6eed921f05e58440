/*
 * Builds a PPAP scene in code and drives it from the console. The constructor first resets the
 * static Engine. It then adds components to objects and fills their private serialized fields
 * through Set. Engine.Load runs last, so each script's Awake finds its fields and children in
 * place. Click and Tap act through the buttons and touch input that the constructor records, and
 * each lets one frame pass. Panel, Board and Describe read the live objects back as text. Every
 * instance shares Engine's static state, so building a new scene discards the previous one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace PPAP.Host
{
    // Does what the Unity scene and its EventSystem do for PPAP's scripts: builds in code the objects that the scripts
    // look up and the serialized fields that they read, runs the frames, and delivers a player's clicks and taps.
    public class GameScene
    {
        /// <summary>
        /// Side of one board cell in world units. Board, Tap and the unit view colliders all
        /// measure cells with it.
        /// </summary>
        const float CELL = ViewManager.UNIT_SIZE;
        /// <summary>
        /// Size of the unit view pool: one view per board cell, plus one, plus one more per column.
        /// </summary>
        const int UNIT_VIEWS = PPAPManager.GRID_ROW * PPAPManager.GRID_COL + 1 + PPAPManager.GRID_COL;

        // The looks of a unit view: a content for each unit type, with and without a coin, and the sprites it draws.
        static readonly (UNIT_TYPE type, bool coin, string[] parts)[] CONTENTS = {
            (UNIT_TYPE.APPLE, false, new[] { "apple" }),
            (UNIT_TYPE.APPLE, true, new[] { "apple" }),
            (UNIT_TYPE.PEN, false, new[] { "pen" }),
            (UNIT_TYPE.PINEAPPLE, false, new[] { "pineapple" }),
            (UNIT_TYPE.PINEAPPLE, true, new[] { "pineapple" }),
            (UNIT_TYPE.APPLE_PEN, false, new[] { "apple", "pen" }),
            (UNIT_TYPE.PINEAPPLE_PEN, false, new[] { "pineapple", "pen" }),
            (UNIT_TYPE.PPAP, false, new[] { "pineapple", "apple", "pen 0", "pen 1" }),
        };

        /// <summary>
        /// Board looks every shown unit's type up here, so a type missing from this table throws
        /// KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<UNIT_TYPE, string> CODES = new Dictionary<UNIT_TYPE, string> {
            { UNIT_TYPE.APPLE, "A" }, { UNIT_TYPE.PEN, "PEN" }, { UNIT_TYPE.PINEAPPLE, "P" },
            { UNIT_TYPE.APPLE_PEN, "AP" }, { UNIT_TYPE.PINEAPPLE_PEN, "PP" }, { UNIT_TYPE.PPAP, "PPAP" },
        };

        /// <summary>
        /// Clickable buttons keyed by lower-cased object name, so Click matches names in any case.
        /// A later button with the same name would replace an earlier one.
        /// </summary>
        readonly Dictionary<string, (GameObject go, Action press)> m_buttons = new Dictionary<string, (GameObject, Action)>();
        /// <summary>
        /// Panels in creation order; Panel() returns the first active one.
        /// </summary>
        readonly List<GameObject> m_panels = new List<GameObject>();
        /// <summary>
        /// One list shared by every UnitAnim in every unit view, not a copy per view.
        /// </summary>
        readonly List<Sprite> m_faces = new List<Sprite> { new Sprite("face 0"), new Sprite("face 1"), new Sprite("face 2") };
        readonly GameObject m_managers;
        readonly Transform m_views_root;
        readonly UITouchInput m_touch;

        public GameManager Game { get { return m_managers.GetComponent<GameManager>(); } }
        public PPAPManager PPAP { get { return m_managers.GetComponent<PPAPManager>(); } }
        public DataManager Data { get { return m_managers.GetComponent<DataManager>(); } }

        // Forgets any earlier scene, builds this one and loads it: every object active in it gets Awake.
        public GameScene()
        {
            // Must come first: each new GameObject registers itself with Engine, and the old
            // scene's objects would otherwise stay findable and keep getting frames.
            Engine.Reset();

            m_managers = Create("Managers", null);
            m_managers.tag = "Managers";
            // Engine is not loaded until the constructor's last line, so added components get no
            // Awake yet. The fields set below are in place before any script's Awake reads them.
            m_managers.AddComponent<GameManager>();
            DataManager data = m_managers.AddComponent<DataManager>();
            // Reads player data from Assets/Data beside the built program. If the file is missing,
            // File.ReadAllText throws and no scene is built.
            Set(data, "m_player_data", JsonUtility.FromJson<PlayerData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Data", "player_data.json"))));
            List<PenSpriteData> penSprites = new List<PenSpriteData>();
            for (int i = 0; i < DataManager.PEN_COUNT; ++i)
                penSprites.Add(new PenSpriteData { pen_index = i, pen_sprite_01 = new Sprite("pen " + i) });
            Set(data, "m_pen_sprites", penSprites);
            m_managers.AddComponent<PPAPManager>();
            m_managers.AddComponent<AdsManager>();
            AudioManager audio = m_managers.AddComponent<AudioManager>();
            Set(audio, "m_audio_intro", Add<AudioSource>("intro", m_managers.transform));
            Set(audio, "m_audio_playing", Add<AudioSource>("playing", m_managers.transform));
            Set(audio, "m_audio_result", Add<AudioSource>("result", m_managers.transform));
            m_managers.AddComponent<GameCenterManager>();
            m_managers.AddComponent<NativeShare>();
            UIManager ui = m_managers.AddComponent<UIManager>();
            m_managers.AddComponent<SetFPS>();
            m_managers.AddComponent<TweenManager>();
            m_managers.AddComponent<InputManager>();

            // Tap turns board points into screen points through Camera.main, so this camera's tag,
            // size and position define the coordinates that a tap reaches.
            Camera camera = Add<Camera>("Main Camera", null);
            camera.gameObject.tag = "MainCamera";
            camera.orthographicSize = 7;
            camera.transform.localPosition = new Vector3(0, 0, -10);

            ViewManager views = Add<ViewManager>("Views", null);
            // Origin of the board. Its children are placed right along x and down along y, and
            // Board and Tap both convert cells with that layout.
            m_views_root = Create("Board", views.transform).transform;
            Set(views, "m_views_root", m_views_root);
            foreach (string sound in new[] { "apple pen", "pineapple pen", "ppap", "combine", "combine coin", "active" })
                Set(views, "m_audio_" + sound.Replace(' ', '_'), Add<AudioSource>(sound, views.transform));
            Set(views, "m_coin_pos", new Vector2(-2.5f, 6.3f));
            Set(views, "m_bg_frame", Create("Board Frame", views.transform));

            GameObject pool = Create("Pool", null);
            pool.tag = "Pool";
            // Create parents through SetParent, which keeps world position. Objects created under
            // the pool after this move still sit at the world origin, with a local y of -20.
            pool.transform.localPosition = new Vector3(0, 20, 0);
            List<GameObject> unitViews = new List<GameObject>(), coinViews = new List<GameObject>(), stars = new List<GameObject>();
            for (int i = 0; i < UNIT_VIEWS; ++i)
                unitViews.Add(CreateUnitView(pool.transform));
            for (int i = 0; i < 5; ++i)
            {
                CoinView coin = Add<CoinView>("Coin", pool.transform);
                Set(coin, "m_view_manager", views);
                coinViews.Add(coin.gameObject);
            }
            for (int i = 0; i < 3; ++i)
            {
                ParticleSystem effect = Add<ParticleSystem>("Stars", pool.transform);
                ReturnPool returnPool = effect.gameObject.AddComponent<ReturnPool>();
                Set(returnPool, "m_go_type", GO_TYPE.EFFECT_STARS);
                Set(returnPool, "m_need_count_down", true);
                stars.Add(effect.gameObject);
            }
            // The pool lists are handed over by GO_TYPE, with fixed sizes: UNIT_VIEWS unit views,
            // 5 coins and 3 star effects.
            Set(pool.AddComponent<PoolManager>(), "m_go_pools", new List<GO_POOL> {
                new GO_POOL { go_type = GO_TYPE.UNIT_VIEW, game_objects_list = unitViews },
                new GO_POOL { go_type = GO_TYPE.COIN_VIEW, game_objects_list = coinViews },
                new GO_POOL { go_type = GO_TYPE.EFFECT_STARS, game_objects_list = stars },
            });

            Transform canvas = Create("Canvas", null).transform;
            Transform main = Panel(ui, "m_main_ui", "Main", canvas);
            StateButton("Play", main, GAME_STATE.PLAYING);
            StateButton("Store", main, GAME_STATE.STORE);
            UIGameCenterShow leaderboard = Add<UIGameCenterShow>("Leaderboard", main);
            Button(leaderboard.gameObject, leaderboard.OnClick);

            Transform playing = Panel(ui, "m_playing_ui", "Playing", canvas);
            Score("Score", playing, false);
            // The touch input lives on the Playing panel, so its activeInHierarchy is how Tap and
            // Describe know whether the board is on screen.
            m_touch = Add<UITouchInput>("Board Touch", playing);
            UITutorial tutorial = Add<UITutorial>("Tutorial", playing);
            tutorial.tutorial_go = Create("Tutorial Window", tutorial.transform);
            // The OK button is nested in the tutorial window, so Click accepts it only while both
            // that window and the Playing panel are active.
            Button(Create("OK", tutorial.tutorial_go.transform), tutorial.OnTutorialOK);

            Transform result = Panel(ui, "m_result_ui", "Result", canvas);
            Score("Score", result, false);
            Score("Best", result, true);
            StateButton("Restart", result, GAME_STATE.PLAYING);
            StateButton("Home", result, GAME_STATE.MAIN);
            UIBtnShare share = Add<UIBtnShare>("Share", result);
            share.gameObject.AddComponent<AudioSource>();
            share.m_flash_image = Add<Image>("Flash", result);
            // Starts hidden. Engine gives it Awake only when it is first set active.
            share.m_flash_image.gameObject.SetActive(false);
            Button(share.gameObject, share.OnClick);

            Transform store = Panel(ui, "m_store_ui", "Store", canvas);
            GameObject grid = Create("Pens", store);
            grid.AddComponent<RectTransform>().rect = new Rect(0, 0, 500, 300);
            grid.AddComponent<GridLayoutGroup>();
            grid.AddComponent<DynamicGrid>().col_count = 5;
            List<UIStorePen> pens = new List<UIStorePen>();
            for (int i = 0; i < DataManager.PEN_COUNT; ++i)
            {
                UIStorePen pen = Add<UIStorePen>("Pen " + i, grid.transform);
                // Each store entry's buy button is registered as "buy 0", "buy 1" and so on.
                pen.btn_buy_pen = Add<UIBtnBuyPen>("Buy " + i, pen.transform);
                Button(pen.btn_buy_pen.gameObject, pen.btn_buy_pen.OnClick);
                pen.pen_image = Add<Image>("Pen Image " + i, pen.transform);
                pen.cost_text = Add<Text>("Cost " + i, pen.transform);
                pens.Add(pen);
            }
            Set(grid.AddComponent<StoreUITable>(), "m_pens", pens);
            StateButton("Back", store, GAME_STATE.MAIN);

            // The status bar stays beside the other panels, and Panel() skips it when naming the
            // current screen.
            Transform statusBar = Panel(ui, "m_status_bar_ui", "Status Bar", canvas);
            GameObject coins = Create("Coins", statusBar);
            coins.AddComponent<Text>();
            coins.AddComponent<AudioSource>();
            Set(coins.AddComponent<UICoinCount>(), "m_view_manager", views);

            // Awake and OnEnable now run for each component whose object is active in the
            // hierarchy. Start waits for the first Frame.
            Engine.Load();
        }

        /// <summary>
        /// Builds one pooled unit view: its tweens and background, a one-cell collider, and one
        /// ViewContent child for each CONTENTS entry, eight in all.
        /// </summary>
        GameObject CreateUnitView(Transform parent)
        {
            UnitView view = Add<UnitView>("Unit View", parent);
            GameObject go = view.gameObject;
            go.AddComponent<TweenMove>();
            go.AddComponent<TweenActive>();
            go.AddComponent<TweenBorn>();
            go.AddComponent<TweenCombine>();
            TweenPPAP ppap = go.AddComponent<TweenPPAP>();
            Set(ppap, "m_score_pos", new Vector3(0, 6.3f, 0));
            Set(ppap, "m_ppap_bg", Add<SpriteRenderer>("PPAP BG", go.transform));
            go.AddComponent<TweenHint>();
            Set(view, "m_bg_sprite", Add<SpriteRenderer>("BG", go.transform));

            UnitViewCollider viewCollider = Add<UnitViewCollider>("Collider", go.transform);
            viewCollider.unit_view = view;
            viewCollider.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(CELL, CELL);
            // The collider object starts inactive, so its components get Awake only when it is
            // first activated.
            viewCollider.gameObject.SetActive(false);
            Set(view, "m_view_collider", viewCollider);

            List<ViewContent> contents = new List<ViewContent>();
            foreach ((UNIT_TYPE type, bool coin, string[] parts) in CONTENTS)
            {
                // A content with a coin is told apart by the " coin" suffix on its object name.
                ViewContent content = Add<ViewContent>(type + (coin ? " coin" : ""), go.transform);
                content.unit_type = type;
                content.has_coin = coin;
                content.sprite_renderers = new List<SpriteRenderer>();
                foreach (string part in parts)
                {
                    SpriteRenderer renderer = Add<SpriteRenderer>(part, content.transform);
                    renderer.sprite = new Sprite(part);
                    content.sprite_renderers.Add(renderer);
                }
                content.emotion_sprite_render = Add<SpriteRenderer>("Face", content.transform);
                Set(content.emotion_sprite_render.gameObject.AddComponent<UnitAnim>(), "m_sprites", m_faces);
                // The face renderer is appended after the part renderers, so sprite_renderers
                // holds the parts first and the face last.
                content.sprite_renderers.Add(content.emotion_sprite_render);
                content.bg_sprite_render = Add<SpriteRenderer>("BG", content.transform);
                contents.Add(content);
            }
            Set(view, "m_contents", contents);
            return go;
        }

        /// <summary>
        /// Creates a child of the canvas and stores it in the named UIManager field. It also
        /// records the panel for Panel().
        /// </summary>
        Transform Panel(UIManager ui, string field, string name, Transform canvas)
        {
            GameObject panel = Create(name, canvas);
            Set(ui, field, panel);
            m_panels.Add(panel);
            return panel.transform;
        }

        void Button(GameObject go, Action press)
        {
            // Keys are lower-cased here and in Click, so "click PLAY" finds "Play".
            m_buttons[go.name.ToLowerInvariant()] = (go, press);
        }

        void StateButton(string name, Transform parent, GAME_STATE state)
        {
            UIBtnGameState button = Add<UIBtnGameState>(name, parent);
            Set(button, "m_game_state", state);
            Button(button.gameObject, button.OnClick);
        }

        static void Score(string name, Transform parent, bool isMax)
        {
            UIScore score = Add<UIScore>(name, parent);
            Set(score, "m_text", score.gameObject.AddComponent<Text>());
            Set(score, "m_is_max", isMax);
        }

        static GameObject Create(string name, Transform parent)
        {
            // The new object starts at the world origin. SetParent(null) leaves a root object
            // where it is.
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent);
            return go;
        }

        static T Add<T>(string name, Transform parent) where T : Component, new()
        {
            return Create(name, parent).AddComponent<T>();
        }

        // A serialized field, set as Unity's scene loader sets it.
        public static void Set(object target, string field, object value)
        {
            // The field is looked up on the runtime type. An unknown name makes GetField return
            // null, and the call then throws NullReferenceException. A private field declared only
            // in a base class is not found this way either. A value of the wrong type makes
            // SetValue throw ArgumentException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        public void Frame()
        {
            Engine.Frame();
        }

        public void Wait(float seconds)
        {
            // The frame count is seconds divided by the frame time, rounded. A zero or negative
            // wait, or one shorter than half a frame, runs no frame.
            for (int frames = (int)Math.Round(seconds / Time.deltaTime); frames > 0; --frames)
                Engine.Frame();
        }

        // Presses a button that is on screen, as Unity's Button does, then lets a frame pass.
        public bool Click(string name)
        {
            // Buttons on a hidden panel are refused, because the check is activeInHierarchy rather
            // than activeSelf.
            if (!m_buttons.TryGetValue(name.ToLowerInvariant(), out var button) || !button.go.activeInHierarchy)
            {
                Console.WriteLine("no button '" + name + "' on screen");
                return false;
            }
            // The handler is called directly, as a click would call it. The frame after it lets
            // Update react before the screen is described.
            button.press();
            Engine.Frame();
            return true;
        }

        // Touches a board cell while the playing panel is on screen; UITouchInput's own ray cast decides what was hit.
        public bool Tap(int row, int col)
        {
            if (!m_touch.gameObject.activeInHierarchy)
            {
                Console.WriteLine("the board is not on screen");
                return false;
            }
            // Centre of the cell in board-local space. For example, row 1 and col 2 give
            // (2.5·CELL, -1.5·CELL, 0).
            Vector3 world = m_views_root.TransformPoint(new Vector3((col + 0.5f) * CELL, -(row + 0.5f) * CELL, 0));
            Input.mousePosition = Camera.main.WorldToScreenPoint(world);
            // The event is empty; the tap's point is carried only by Input.mousePosition, set
            // above.
            m_touch.OnPointerDown(new PointerEventData());
            Engine.Frame();
            return true;
        }

        public string Panel()
        {
            // Uses activeSelf, which is enough because each panel is a direct child of the canvas.
            // Returns "none" when no panel other than the status bar is active.
            foreach (GameObject panel in m_panels)
                if (panel.activeSelf && panel.name != "Status Bar")
                    return panel.name;
            return "none";
        }

        // The unit views on the board by cell, row -1 holding the next unit: a unit's type ("$" with a coin),
        // a hint as "*" ("*+" where it combines).
        public Dictionary<(int row, int col), string> Board()
        {
            Dictionary<(int, int), string> cells = new Dictionary<(int, int), string>();
            for (int i = 0; i < m_views_root.childCount; ++i)
            {
                Transform child = m_views_root.GetChild(i);
                UnitView view = child.GetComponent<UnitView>();
                // Pooled views that are inactive, and children that are not unit views, are left
                // out.
                if (!child.gameObject.activeSelf || view == null)
                    continue;
                (int, int) cell = ((int)Math.Floor(-child.localPosition.y / CELL), (int)Math.Floor(child.localPosition.x / CELL));
                ViewContent content = view.GetCurContent();
                // A view with a data id of 0 or more shows a unit and always overwrites the cell.
                // A hint is written only into an empty cell, so a unit wins over a hint in either
                // order.
                if (view.GetDataID() >= 0)
                    cells[cell] = CODES[content.unit_type] + (content.has_coin ? "$" : "");
                else if (!cells.ContainsKey(cell))
                    cells[cell] = view.GetHintGrid().can_combine ? "*+" : "*";
            }
            return cells;
        }

        // The screen as text: the panel, the texts and buttons on it and, while playing, the next unit and the board.
        public string Describe()
        {
            StringBuilder text = new StringBuilder("== " + Panel() + " (" + Game.GetState() + ")\n");
            List<string> shown = new List<string>();
            // Every Text component of the scene, in the order it was added, keeping only those now
            // on screen.
            foreach (Text label in Engine.FindAll<Text>())
                if (label.gameObject.activeInHierarchy)
                    shown.Add(label.gameObject.name + ": " + label.text);
            text.Append(string.Join(" | ", shown)).Append('\n');
            List<string> buttons = new List<string>();
            foreach (KeyValuePair<string, (GameObject go, Action press)> button in m_buttons)
                if (button.Value.go.activeInHierarchy)
                    buttons.Add(button.Key);
            text.Append("buttons: ").Append(string.Join(", ", buttons)).Append('\n');
            if (m_touch.gameObject.activeInHierarchy)
            {
                Dictionary<(int row, int col), string> cells = Board();
                // The next unit is read from row -1, column 2 only.
                text.Append("next: ").Append(cells.TryGetValue((-1, 2), out string next) ? next : "-").Append('\n');
                for (int row = 0; row < PPAPManager.GRID_ROW; ++row)
                {
                    for (int col = 0; col < PPAPManager.GRID_COL; ++col)
                        text.Append((cells.TryGetValue((row, col), out string cell) ? cell : ".").PadRight(6));
                    text.Append('\n');
                }
            }
            return text.ToString();
        }
    }
}
