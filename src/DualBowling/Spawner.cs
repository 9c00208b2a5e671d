/*
 * Spawns one pin at a time and spawns the next one once the most recent pin reports it has
 * travelled at least 3 units. Pins are parented under one object, so a new game can clear them all
 * by destroying its children.
 */
using UnityEngine;

namespace DualBowling
{
    public class Spawner : MonoBehaviour
    {
        public static Spawner Instance;
        [SerializeField] private Transform[] SpawnPositions;
        [SerializeField] private GameObject[] Pins;
        private GameObject SpawnedPin;
        private Pins Spawned;
        
        
        [SerializeField] private GameObject SpawmParent;

        [SerializeField] private float DistanceTravlled;

        private void Awake()
        {
            Instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            BowlingManager.NewGameStartedEvent += OnNewGameStarted;
        }

        // Update is called once per frame
        void Update()
        {
            // Nothing spawns until SpawnPins has been called once, since Spawned starts out null.
            if(Spawned && Mathf.Abs(Spawned.DistanceTravelled) >= 3f)
            {
                SpawnPins();
            }
        }

        public void OnNewGameStarted()
        {
            for (int i = 0; i < SpawmParent.transform.childCount; i++)
            {
                Destroy(SpawmParent.transform.GetChild(i).gameObject);
            }
        }

        public void SpawnPins()
        {
            // The integer Random.Range excludes its upper bound, so both indices always fall
            // within their arrays.
            int Index = Random.Range(0, SpawnPositions.Length);
            
            int PinIndex = Random.Range(0, Pins.Length);
            
            // The first two prefabs are tied to positions: with Index 1, a PinIndex of 0 becomes
            // 1; with Index 2, a PinIndex of 1 becomes 0.
            if(PinIndex < 2)
                PinIndex = (Index == 1) ? 1 : 0;

            SpawnedPin = Instantiate(Pins[PinIndex], SpawnPositions[Index].position, Quaternion.identity);
            Spawned = SpawnedPin.GetComponent<Pins>();
            SpawnedPin.transform.SetParent(SpawmParent.transform);
        }

        private void OnDestroy()
        {
            BowlingManager.NewGameStartedEvent -= OnNewGameStarted;
        }
    }
}
