using System.Collections.Generic;
using Garage;
using ParkingGame.Gameplay;
using Settings;
using UnityEngine;

namespace ValvitixGhost
{
    /// <summary>
    /// In the game scene: records the player's run and replays an opponent's ghost beside it. The
    /// flags are set before the game starts and act when it starts (recording, playing, loading the
    /// shipped ghost of the level's challenge type).
    /// </summary>
    public class GhostManager : MonoBehaviour
    {
        public static GhostManager Instance { get; private set; }

        public bool recordOnStart;
        public bool playOnStart;
        public bool saveOnGameFinish;
        public bool loadGhostAssetOnStart;

        public GhostCar ghostCar { get; private set; }

        List<GhostFrame> frames;
        Transform player;

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            GameManager.Instance.GameStarted += HandleGameStarted;
        }

        void Update()
        {
            if (GameManager.Instance.GameState != GameState.Playing)
            {
                return;
            }

            float time = GameManager.Instance.ElapsedTime;
            if (frames != null)
            {
                Vector3 p = player.position;
                frames.Add(new GhostFrame { FrameTime = time, x = p.x, y = p.y, z = p.z });
            }

            if (playOnStart && ghostCar != null)
            {
                ghostCar.MoveTo(time);
            }
        }

        /// <summary>
        /// The run recorded since the game started, or null when none is being recorded.
        /// </summary>
        public GhostRecordsTable GetRecordedGhost()
        {
            if (frames == null)
            {
                return null;
            }

            return new GhostRecordsTable { Data = frames.ToArray(), Time = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime };
        }

        public void LoadGhost(VehicleType vehicle, GhostRecordsTable ghost)
        {
            DestroyCurrentGhost();
            ghostCar = new GameObject("Ghost" + vehicle).AddComponent<GhostCar>();
            ghostCar.ghost = ghost;
            Debug.Log("Ghost loaded: " + vehicle + " " + TextUtils.TimeFormater(ghost.Time));
        }

        public void DestroyCurrentGhost()
        {
            if (ghostCar != null)
            {
                Destroy(ghostCar.gameObject);
            }

            ghostCar = null;
        }

        /// <summary>
        /// "ghost_&lt;GameMode&gt;_&lt;Level&gt;_&lt;challenge type&gt;" of the level being played; a level
        /// that is not a challenge races its Bronze ghost, whatever challenge was played before.
        /// </summary>
        static string GhostFileName()
        {
            LevelSettings settings = GameSettings.Instance.levelSettings;
            SinglePlayerChallangeType type = settings.GameplayType == GameplayType.SinglePlayerChallenge ? settings.SinglePlayerChallengeType : SinglePlayerChallangeType.Bronze;
            return "ghost_" + settings.GameMode + "_" + settings.LevelName + "_" + type;
        }

        void HandleGameStarted()
        {
            if (loadGhostAssetOnStart)
            {
                TextAsset asset = Resources.Load<TextAsset>("Ghosts/GhostsFiles/" + GhostFileName());
                if (asset != null)
                {
                    LoadGhost(GameSettings.Instance.levelSettings.VehicleType, Serializer.Deserialize<GhostRecordsTable>(asset.bytes));
                }
                else
                {
                    DestroyCurrentGhost();
                }
            }

            frames = recordOnStart ? new List<GhostFrame>() : null;
            player = FindObjectOfType<Vehicle>().transform;
        }
    }
}
