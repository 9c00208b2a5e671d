/*
 * Spins a UI element about its z axis at RotationSpeed degrees per second while the assigned
 * canvas component is enabled. If no canvas was assigned, it logs the object's name every frame
 * instead.
 */
using UnityEngine;


    [RequireComponent(typeof(RectTransform))]
    public class Rotator : MonoBehaviour
    {
        [SerializeField] private Canvas IsParentEnabled;
        [SerializeField] private float RotationSpeed;

        private RectTransform rectTransform;

        void Start()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        void Update()
        {
            if (!IsParentEnabled)
            {
                print(gameObject.name + "'s variable has not been intialized");
            }
            if (IsParentEnabled && IsParentEnabled.enabled)
            {
                rectTransform.Rotate(0, 0, RotationSpeed * Time.deltaTime);
            }

        }


    }
