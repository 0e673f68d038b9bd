/*
 * Shared placement and lifecycle logic for a building piece: it follows the cursor as a ghost, is
 * tinted green or red by whether it may be placed, and is then fixed in the world. MyInit starts
 * the ghost phase by attaching a BuildBlockMoving, turning off solid colliders and nav obstacles,
 * and running a first check. On each physics step the mover calls ChecksCanBuild, which combines
 * isInvalidPos (set by GetCellPos) with the overridable Checks hook. Select(false) or LoadObject
 * end the ghost phase: colliders come back on, the mover is removed, and DestroyObjectAction
 * enables obstacles and any fire. Subclasses specialise snapping and rules through the virtual
 * hooks, built on the CheckDown, CheckBack and CheckCollision physics tests.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

namespace Survival.Building
{
    /// <summary>
    /// Serializable record of a placed building; LoadObject copies buildingUniqueId, childId and
    /// buildingId from it.
    /// </summary>
    [Serializable]
    public class BuildingTemplate
    {
        public int buildingUniqueId = 0;
        public int buildingId = 0;
        /// <summary>
        /// Unique id of the block this one was attached to; LoadObject turns it into clickObjectId.
        /// </summary>
        public int childId = 0;
        public SerializableVector3 pos;
        public int heading = 0;
        public int currentHp;
    }

    public class BuildBlock : UniqueObject
    {
        /// <summary>
        /// Category code that other blocks read: 1 makes GetPosition defer to the clicked block, 2
        /// skips the overlap test in CheckCollision, and a clicked block of type 4 rejects a Type1
        /// placement.
        /// </summary>
        public byte buildType;
        /// <summary>
        /// Set to -1 by MyInit, otherwise the uniqueId of the block clicked to attach to;
        /// clickObject uses it for a lazy lookup.
        /// </summary>
        private int clickObjectId;

        public bool autorotat = true;
        /// <summary>
        /// Written by GetCellPos; while it is true, ChecksCanBuild reports failure without calling
        /// Checks.
        /// </summary>
        public bool isInvalidPos = true;
        public bool canBuild;

        private bool collFlag;
        private bool isSelect;

        /// <summary>
        /// CheckCollision uses half extents of size * 0.85 / 2 * 0.8, that is 0.34 of the full
        /// size; for a size of 4 the box spans 2.72, so it stops short of faces shared with
        /// neighbours.
        /// </summary>
        private const float blockSizeScale = 0.85f;
        private Vector3 _blockSize;
        private Vector3 _blockCenter;
        private BuildBlock _clickObject;
        private Transform _colorMesh;

        /// <summary>
        /// Present only during the ghost phase; SetMoving adds and removes it.
        /// </summary>
        private BuildBlockMoving Moving;

        public Vector3 blockSize
        {
            get
            {
                // A zero vector means "not read yet", so a zero-size collider, or a zero set
                // through the setter, is re-read from the BoxCollider on the next get; without a
                // BoxCollider this throws.
                if (_blockSize == Vector3.zero)
                {
                    BoxCollider boxCollider = GetComponent<BoxCollider>();
                    _blockSize = boxCollider.size;
                }
                return _blockSize;
            }
            set
            {
                _blockSize = value;
            }
        }

        public Vector3 blockCenter
        {
            get
            {
                // Same lazy rule as blockSize: a collider centred at the origin is simply re-read
                // on every get.
                if (_blockCenter == Vector3.zero)
                {
                    BoxCollider boxCollider = GetComponent<BoxCollider>();
                    _blockCenter = boxCollider.center;
                }
                return _blockCenter;
            }
            set
            {
                _blockCenter = value;
            }
        }

        public BuildBlock clickObject
        {
            get
            {
                // Lazy lookup by clickObjectId through the spawn controller; Unity's null check
                // also treats a destroyed block as missing and triggers a new lookup.
                if (_clickObject == null)
                {
                    _clickObject = SceneIsland.instance.spawnBuildingController.GetBuildBlock(clickObjectId);
                }
                return _clickObject;
            }
            set
            {
                _clickObject = value;
            }
        }

        public Transform colorMesh
        {
            get
            {
                // The first child is used only if it is named exactly "ColorMesh"; otherwise the
                // field stays null, the test repeats on every get, and SetMaterialColor tints all
                // renderers instead.
                if ((_colorMesh == null) && (transform.childCount > 0))
                {
                    _colorMesh = transform.GetChild(0);
                    if (_colorMesh.name.CompareTo("ColorMesh") != 0)
                    {
                        _colorMesh = null;
                    }
                }
                return _colorMesh;
            }
            set
            {
                _colorMesh = value;
            }
        }

        /// <summary>
        /// Restores a saved building straight into its final state without a ghost phase.
        /// InitObjectAction runs first so the subclass's hidden parts are reset before the closing
        /// DestroyObjectAction enables obstacles and may show them again.
        /// </summary>
        public void LoadObject(byte type, string name, BuildingTemplate buildTemp)
        {
            InitObjectAction();
            SetMoving(false);
            isInvalidPos = false;
            canBuild = true;
            buildType = type;
            this.name = name;
            uniqueId = buildTemp.buildingUniqueId;
            clickObjectId = buildTemp.childId;
            typeId = buildTemp.buildingId;
            SetColliderEnable(true);
            Select(false);

            DestroyObjectAction();
        }

        /// <summary>
        /// Starts the ghost phase. The position stays invalid until a GetCellPos override snaps it;
        /// obstacles and solid colliders are off, so the ghost neither carves the navmesh nor is
        /// hit by physics queries. The block is painted red before the first ChecksCanBuild
        /// recomputes the state.
        /// </summary>
        public void MyInit(byte type, string name, int id)
        {
            SetMoving(true);
            isInvalidPos = true;
            buildType = type;
            this.name = name;
            uniqueId = id;
            clickObjectId = -1;
            SetObstacle(false);
            InitObjectAction();
            SetColliderEnable(false);
            SetCanBuild(false);
            ChecksCanBuild();
        }

        public void SetClickObj(BuildBlock clickObj)
        {
            // A null argument leaves the previous target and id unchanged.
            if (clickObj == null)
            {
                return;
            }
            clickObjectId = clickObj.uniqueId;
            clickObject = clickObj;
        }

        public void SetCanBuild(bool flag)
        {
            canBuild = flag;
            if (flag)
            {
                SetMaterialColor(Color.green);
            }
            else
            {
                SetMaterialColor(Color.red);
            }
        }

        /// <summary>
        /// Selecting a block that is already selected asks the player to despawn it instead.
        /// Deselecting clears the tint, re-enables solid colliders, and, if the mover is still
        /// attached, ends the ghost phase.
        /// </summary>
        public void Select(bool flag)
        {
            if (flag)
            {
                if (isSelect)
                {
                    MyPlayer.instance.BuildingDespawn(uniqueId);
                    return;
                }
                isSelect = true;
                SetMaterialColor(Color.blue);
            }
            else
            {
                isSelect = false;
                SetMaterialColor(Color.white);
                SetColliderEnable(true);
                if (Moving != null)
                {
                    SetMoving(false);
                    DestroyObjectAction();
                }
            }
        }

        /// <summary>
        /// Removes the ghost if the latest check failed; a buildable block is left as it is.
        /// </summary>
        public void BuildObject()
        {
            if (!canBuild)
            {
                Destroy(gameObject);
            }
        }

        private void SetMaterialColor(Color color)
        {
            if (colorMesh != null)
            {
                MeshRenderer mRenderer = colorMesh.GetComponent<MeshRenderer>();
                // White means "no tint": the ColorMesh overlay is hidden rather than recoloured.
                if (color == Color.white)
                {
                    colorMesh.gameObject.SetActive(false);
                    return;
                }
                else
                {
                    colorMesh.gameObject.SetActive(true);
                    // The existing "_Color" alpha is kept, so only the hue changes and any
                    // translucency stays. Renderer.material gives each renderer its own material
                    // instance.
                    color.a = mRenderer.material.GetColor("_Color").a;
                    mRenderer.material.SetColor("_Color", color);
                }
            }
            else
            {
                // Without a ColorMesh, every child renderer is tinted, and white is applied as a
                // colour here.
                MeshRenderer[] mRenderer = transform.GetComponentsInChildren<MeshRenderer>();

                foreach (MeshRenderer m in mRenderer)
                {
                    color.a = m.material.GetColor("_Color").a;
                    m.material.SetColor("_Color", color);
                }
            }
        }

        private void SetObstacle(bool value)
        {
            NavMeshObstacle nmo = transform.GetComponent<NavMeshObstacle>();
            if (nmo != null)
            {
                nmo.enabled = value;
            }
            // GetComponentsInChildren includes the root, so the root obstacle is set a second time
            // here.
            NavMeshObstacle[] nmos = transform.GetComponentsInChildren<NavMeshObstacle>();
            if (nmos != null)
            {
                foreach (NavMeshObstacle n in nmos)
                {
                    n.enabled = value;
                }
            }
        }
        /// <summary>
        /// Hook run when the ghost starts and at the start of LoadObject; it does nothing by
        /// default.
        /// </summary>
        protected virtual void InitObjectAction()
        {
        }

        /// <summary>
        /// Hook run once placement ends: it lights any FireObject and enables nav obstacles.
        /// Overrides call it first.
        /// </summary>
        protected virtual void DestroyObjectAction()
        {
            FireObject fire = GetComponent<FireObject>();
            if (fire)
            {
                fire.SetFireActive(true);
            }
            SetObstacle(true);
        }

        /// <summary>
        /// Extra placement rules; the base accepts every position.
        /// </summary>
        protected virtual bool Checks()
        {
            return true;
        }

        /// <summary>
        /// The base accepts the raw position unchanged and marks it valid.
        /// </summary>
        public virtual Vector3 GetCellPos(Vector3 Pos)
        {
            isInvalidPos = false;
            return Pos;
        }

        /// <summary>
        /// Reduces a direction to a signed unit axis along its strictly largest component; for
        /// example (0.3, -0.2, 0.9) becomes (0, 0, 1). Ties fall through to z, so (0.7, 0, 0.7)
        /// gives (0, 0, 1), while (0.5, 0.5, 0) and the zero vector give (0, 0, 0).
        /// </summary>
        public virtual Vector3 FindMaxValue(Vector3 newPos)
        {
            if ((Mathf.Abs(newPos.x) > Mathf.Abs(newPos.y)) && (Mathf.Abs(newPos.x) > Mathf.Abs(newPos.z)))
            {
                newPos.x = newPos.x / Mathf.Abs(newPos.x);
                newPos.y = newPos.z = 0;
            }
            else if ((Mathf.Abs(newPos.y) > Mathf.Abs(newPos.x)) && (Mathf.Abs(newPos.y) > Mathf.Abs(newPos.z)))
            {
                newPos.y = newPos.y / Mathf.Abs(newPos.y);
                newPos.x = newPos.z = 0;
            }
            else
            {
                if (newPos.z != 0)
                {
                    newPos.z = newPos.z / Mathf.Abs(newPos.z);
                }
                newPos.x = newPos.y = 0;
            }
            return newPos;
        }

        /// <summary>
        /// Toggles only non-trigger colliders on this object and its children; triggers are handled
        /// by SetTriggerEnable.
        /// </summary>
        public virtual void SetColliderEnable(bool flag)
        {
            Collider[] col = GetComponentsInChildren<Collider>();
            foreach (Collider c in col)
            {
                if (c.isTrigger == false)
                {
                    c.enabled = flag;
                }
            }
        }

        public virtual void SetTriggerEnable(bool flag)
        {
            Collider[] col = GetComponentsInChildren<Collider>();
            foreach (Collider c in col)
            {
                if (c.isTrigger == true)
                {
                    c.enabled = flag;
                }
            }
        }

        public void SetMoving(bool value)
        {
            // Disabling destroys the mover if one exists. Enabling adds at most one mover and
            // links it back to this block.
            if (value == false)
            {
                if (Moving != null)
                {
                    Destroy(Moving);
                }
                return;
            }
            if (Moving == null)
            {
                Moving = gameObject.AddComponent<BuildBlockMoving>();
            }
            Moving.buildBlock = this;
        }

        public void ChecksCanBuild()
        {
            bool canBuildFlag = !isInvalidPos;
            // Because && short-circuits, the subclass Checks is never run while the position is
            // invalid.
            canBuildFlag = canBuildFlag && Checks();
            SetCanBuild(canBuildFlag);
        }

        /// <summary>
        /// The ray starts one block height above the pivot and runs 1.5 heights down. With height 3
        /// it spans from y + 3 to y - 1.5, so it reaches half a height below the base.
        /// </summary>
        public int CheckDown(string[] nonColName)
        {
            Vector3 start_pos = transform.position;
            start_pos.y += blockSize.y;
            float lenght = blockSize.y * 1.5f;
            return CheckSide(start_pos, -transform.up, lenght, nonColName);
        }

        /// <summary>
        /// The ray starts half a depth in front of the pivot and runs one full depth backward, so
        /// it ends half a depth behind the block.
        /// </summary>
        public int CheckBack(string[] nonColName)
        {
            float offsetZ = blockSize.z;
            Vector3 startPos = transform.position;
            startPos += transform.forward * (offsetZ / 2);
            return CheckSide(startPos, -transform.forward, offsetZ, nonColName);
        }

        /// <summary>
        /// Returns -1 if any hit other than this object has a name containing an excluded
        /// substring, 1 if there are other hits, and 0 if nothing is hit. The early return makes -1
        /// win whatever the hit order. Matching is by substring, so "Wall" also matches
        /// "WallWindow".
        /// </summary>
        private int CheckSide(Vector3 StartPos, Vector3 StartDir, float lnght, string[] nonColName)
        {
            int coll = 0;
            if (BuildSettings.isDebug)
            {
                Debug.DrawLine(StartPos, StartPos + StartDir * lnght, Color.green);
            }
            Ray ray = new Ray(StartPos, StartDir);
            RaycastHit[] sideCheck = Physics.RaycastAll(ray, lnght);

            foreach (RaycastHit h in sideCheck)
            {
                if (!h.collider.gameObject.Equals(gameObject))
                {
                    bool isExcluded = false;
                    string name = h.collider.name;
                    foreach (string s in nonColName)
                    {
                        if (name.Contains(s))
                        {
                            isExcluded = true;
                            break;
                        }
                    }
                    if (isExcluded)
                    {
                        return -1;
                    }
                    coll = 1;
                }
            }
            return coll;
        }

        /// <summary>
        /// Returns true when the spot is blocked: first by the spawn controller's occupancy test
        /// for this buildType, then, except for type 2, by a shrunk rotated overlap box at position
        /// + blockCenter.
        /// </summary>
        public bool CheckCollision()
        {
            if (SceneIsland.instance.spawnBuildingController.CheckPosition(buildType, transform.position))
            {
                return true;
            }

            if (buildType == 2)
            {
                return false;
            }

            try
            {
                Vector3 size = (blockSize * blockSizeScale) / 2 * 0.8f;
                Vector3 newPos = transform.position + blockCenter;
                Collider[] col = Physics.OverlapBox(newPos, size, transform.rotation);
                string name = string.Empty;
                string tag = string.Empty;
                
                // Only colliders whose name or tag exactly equals one of these entries block
                // placement; any other overlap is ignored.
                var except = new string[] { "House", "Animal", "StaticResource", "Clay", "NYGift", "Iron", "Sand", "BigStone", "BigTrees", "NormTrees", "Bush", "Resources", "Environment" };
                foreach (Collider c in col)
                {
                    // Only the block's own transform and its direct children are skipped.
                    if (transform.Equals(c.transform) || transform.Equals(c.transform.parent))
                    {
                        continue;
                    }
                    name = c.name;
                    tag = c.tag;
                    foreach (var e in except)
                    {
                        if (name.CompareTo(e) == 0 || tag.CompareTo(e) == 0)
                        {
                            Debug.Log(string.Format("{0} {1}", tag, name));
                            return true;
                        }
                    }
                }
            }
            catch
            {
                // Any exception counts as blocked; for example, a missing BoxCollider makes
                // blockSize throw and lands here.
                return true;
            }
            return false;
        }

        public int GetClickObjectId()
        {
            return clickObjectId;
        }

        public Vector3 GetPosition()
        {
            // Type 1 blocks report the clicked block's position, recursively, or the zero vector
            // when nothing is clicked.
            if (buildType != 1)
            {
                return transform.position;
            }
            return clickObject ? clickObject.GetPosition() : Vector3.zero;
        }

        public Vector3 GetRealPosition()
        {
            return transform.position;
        }

        public Quaternion GetRotation()
        {
            return transform.rotation;
        }
        public string GetName()
        {
            // The localisation key is built from the object name, so "Floor" looks up
            // "#GameIconFloorInfo".
            return Localization.GetText("#GameIcon" +name+"Info");
        }
    }
}
