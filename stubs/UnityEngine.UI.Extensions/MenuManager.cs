// Stand-in for UI Extensions' menu system (UnityEngine.UI.Extensions): the scene's menu stack. Opening instantiates the
// registered prefab for the menu type (or a new object carrying the menu component), hides the menus below unless the
// new one is a popup, closing destroys it and shows the ones below again, and the back key goes to the top menu.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class MenuManager : MonoBehaviour
    {
        // Menu prefabs set by the scene builder; Open<T> uses the first one carrying a T.
        public List<GameObject> MenuPrefabs = new List<GameObject>();

        // The prefab opened when the manager starts, if any.
        [System.NonSerialized] public GameObject StartMenu;

        private readonly List<Menu> _stack = new List<Menu>();

        public static MenuManager Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            if (StartMenu != null)
            {
                Push(Instantiate(StartMenu, transform));
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                HandleBackKey();
            }
        }

        private void OnDestroy()
        {
            if (ReferenceEquals(Instance, this))
            {
                Instance = null;
            }
        }

        public T OpenMenu<T>() where T : Menu
        {
            GameObject prefab = MenuPrefabs.Find(p => p != null && p.GetComponent<T>() != null);
            GameObject menuObject;
            if (prefab != null)
            {
                menuObject = Instantiate(prefab, transform);
            }
            else
            {
                menuObject = EngineHost.BuildFilled(() =>
                {
                    var made = new GameObject(typeof(T).Name);
                    made.transform.SetParent(transform, false);
                    made.AddComponent<T>();
                    return made;
                });
            }

            return (T)Push(menuObject);
        }

        public void CloseMenu(Menu menu)
        {
            int index = _stack.IndexOf(menu);
            if (index < 0)
            {
                Debug.LogError("MenuManager: cannot close a menu that is not open");
                return;
            }

            _stack.RemoveAt(index);
            Destroy(menu.gameObject);

            if (index == _stack.Count)
            {
                // The top menu closed: show the menus below down to the first one that hides its own underneath.
                for (int i = _stack.Count - 1; i >= 0; i--)
                {
                    _stack[i].gameObject.SetActive(true);
                    if (_stack[i].DisableMenusUnderneath)
                    {
                        break;
                    }
                }
            }
        }

        // Called for the back key (Escape): the top menu decides what back means.
        public void HandleBackKey()
        {
            if (_stack.Count > 0)
            {
                _stack[_stack.Count - 1].OnBackPressed();
            }
        }

        private Menu Push(GameObject menuObject)
        {
            menuObject.SetActive(true);
            Menu menu = menuObject.GetComponent<Menu>();
            if (menu.DisableMenusUnderneath)
            {
                foreach (Menu below in _stack)
                {
                    below.gameObject.SetActive(false);
                }
            }

            _stack.Add(menu);
            return menu;
        }
    }
}
