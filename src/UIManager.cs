/*
 * Wires the menu buttons to navigation and scene loading, and switches which menu canvas is
 * enabled. Start attaches listeners to every button in the four arrays, rebuilds CanvasesToDisable
 * to hold only SettingsCanvas, and opens the main menu. OpenCanvas first reports the canvas to
 * PageHandler for back navigation, then enables only the matching entry in CanvasesToDisable.
 * Canvases outside that list, MainMenuCanvas among them, are left as they are.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

    public class UIManager : MonoBehaviour
    {
        public static UIManager Instance;

        [SerializeField] private Canvas GameLoadingCanvas;
        
        
        [SerializeField] private Canvas MainMenuCanvas;

        [SerializeField] private Canvas SettingsCanvas;

        [SerializeField] private List<Canvas> CanvasesToDisable;

        [SerializeField] private Button[] BTN_Home;
        [SerializeField] private Button[] BTN_Settings;
        [SerializeField] private Button[] BTN_StartGame;
        [SerializeField] private Button[] BTN_Close;

        /// <summary>
        /// Unity creates components itself, so other code cannot construct one with new.
        /// </summary>
        private UIManager()
        {
        }


        void Awake()
        {
            Instance = this;
        }

        public Canvas GetMainMenuCanvas()
        {
            return MainMenuCanvas;
        }

        void Start()
        {
            foreach (Button button in BTN_Home)
            {
                button.onClick.AddListener(OnHomeButtonClicked);
            }
            foreach (Button button in BTN_Settings)
            {
                button.onClick.AddListener(SettingsClicked);
            }
            
            foreach (Button button in BTN_StartGame)
            {
                button.onClick.AddListener(OnPlayGameClicked);
            }
            
            foreach (Button button in BTN_Close)
            {
                button.onClick.AddListener(CloseButtonClicked);
            }
            SetupCanvasesToDisable();

            // OpenCanvas needs PageHandler.Instance to be set by this point.
            OpenMainMenu();
        }

        private void SetupCanvasesToDisable()
        {
            CanvasesToDisable.Clear();
            // Inspector entries are discarded; only SettingsCanvas is switched on and off.
            CanvasesToDisable = new List<Canvas>();

            CanvasesToDisable.Add(SettingsCanvas);
        }

        /// <summary>
        /// Same enabling rule as OpenCanvas, but nothing is recorded for back navigation.
        /// </summary>
        public void DisableAllPanelsExcept(Canvas ActiveCanvas)
        {
            foreach (Canvas canvas in CanvasesToDisable)
            {
                if (canvas == ActiveCanvas)
                {
                    canvas.enabled = true;
                }
                else
                {
                    canvas.enabled = false;
                }
            }
        }

        #region Button Listeners

        public void OnPlayGameClicked()
        {
            PlayClickSound();
            GameManager.Instance.LoadGameScene();
        }


        #endregion

        public void OpenMainMenu()
        {
            OpenCanvas(MainMenuCanvas);
        }

        public void OpenCanvas(Canvas CanvasToOpen)
        {
            PageHandler.Instance.OnNewCanvasOpened(CanvasToOpen);
            foreach (Canvas canvas in CanvasesToDisable)
            {
                // Compared by reference; passing a canvas outside the list disables every listed
                // canvas.
                canvas.enabled = canvas == CanvasToOpen ? true : false;
            }
        }

        
        public void OnHomeButtonClicked()
        { 
            // Unlike the other handlers, this one plays no click sound.
            OpenMainMenu();
            
        }

        /// <summary>
        /// Called on Close Button clicked
        /// </summary>
        public void CloseButtonClicked()
        {
            PlayClickSound();
            PageHandler.Instance.OpenPreviousPanel();
        }

        /// <summary>
        /// Settings button clicked
        /// </summary>
        public void SettingsClicked()
        {
            PlayClickSound();
            OpenCanvas(SettingsCanvas);
        }


        public void ToggleLoadingCanvas(bool Toggle)
        {
            GameLoadingCanvas.enabled = Toggle;
        }

        public void PlayClickSound()
        {
            SoundsManager.Instance.PlaySound(SoundsManager.AppSounds.ButtonClick);
        }


    }
