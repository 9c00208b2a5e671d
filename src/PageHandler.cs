/*
 * Tracks the open canvas and the one to return to, so Escape or a close button can go back a
 * single step. UIManager.OpenCanvas reports each opened canvas here through OnNewCanvasOpened.
 * OpenPreviousPanel reopens the remembered canvas and then resets both fields to the main menu, so
 * a second back press lands on the main menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


    public class PageHandler : MonoBehaviour
    {
        public static PageHandler Instance;

        [SerializeField] private Canvas LastOpenedCanvas;

        [SerializeField] private Canvas CurrentOpenCanvas;

        /// <summary>
        /// Canvases never kept as a back target; leaving one of them makes the main menu the back
        /// target.
        /// </summary>
        [SerializeField] private List<Canvas> BlockedCanvases;


        void Awake()
        {
            Instance = this;
        }

        public Canvas GetCurrentOpenCanvas()
        {
            return CurrentOpenCanvas;
        }

        void Start()
        {
            LastOpenedCanvas = UIManager.Instance.GetMainMenuCanvas();
            CurrentOpenCanvas = UIManager.Instance.GetMainMenuCanvas();
            
        }
        
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OpenPreviousPanel();
            }
        }
        public void OnNewCanvasOpened(Canvas canvas)
        {
            // Checks the canvas being left, not the one being opened.
            if (BlockedCanvases.Contains(CurrentOpenCanvas))
            {
                LastOpenedCanvas = UIManager.Instance.GetMainMenuCanvas();
            }
            else
            {
                LastOpenedCanvas = CurrentOpenCanvas;
            }
            CurrentOpenCanvas = canvas;
        }

        /// <summary>
        /// Call this method on subPanel Close Button
        /// </summary>
        public void OnSubPanelsOpened(Canvas ParentCanvas)
        {
            SoundsManager.Instance.PlaySound(SoundsManager.AppSounds.ButtonClick);
            // Pointing both fields at the parent makes the next back step reopen the parent
            // canvas.
            LastOpenedCanvas = ParentCanvas;
            CurrentOpenCanvas = ParentCanvas;
        }
        
        public void OpenPreviousPanel()
        {
            if (LastOpenedCanvas == UIManager.Instance.GetMainMenuCanvas())
            {
                UIManager.Instance.OpenMainMenu();
                
            }
            else
            {
                
                // OpenCanvas calls OnNewCanvasOpened again, and the two assignments below
                // overwrite what that call stores.
                UIManager.Instance.OpenCanvas(LastOpenedCanvas);
                
            }
            LastOpenedCanvas = UIManager.Instance.GetMainMenuCanvas();
            CurrentOpenCanvas = UIManager.Instance.GetMainMenuCanvas();
        }

        public void SetCanvases(Canvas currentOpen, Canvas lastOpened)
        {
            CurrentOpenCanvas = currentOpen;
            LastOpenedCanvas = lastOpened;
        }
    }
