/*
 * Holds the rectangle a level is played in and answers position questions against it. Awake reads
 * the edges from optional marker transforms, keeping built-in defaults for any not assigned. It
 * then derives a smaller camera rectangle by pulling each edge inward by the camera offsets. Other
 * code reaches the component through the instance property, then clamps positions, reads the
 * stalling altitude and edges, or calls CheckHit to see whether a move leaves the rectangle and
 * how it bounces. Edges are read once in Awake, so moving the markers later has no effect.
 */
using UnityEngine;

namespace WarWings.Levels
{
    public class LevelBorders : MonoBehaviour
    {
        /// <summary>
        /// Inward margins from the level edges to the camera edges, applied on both sides of each
        /// axis.
        /// </summary>
        public float cameraHorizontalOffset = 10;
        public float cameraVerticalOffset = 10;
        /// <summary>
        /// Used unless a stalling altitude marker is assigned.
        /// </summary>
        private float _stallingAltitude = 80;

        public Transform leftBorderObject;
        public Transform rightBorderObject;
        public Transform topBorderObject;
        public Transform bottomBorderObject;
        public Transform stallingAltitudeObject;

        private float _levelBorderLeft = -10;
        private float _levelBorderRight = 10;
        private float _levelBorderTop = 60;
        /// <summary>
        /// Has no default, so the bottom edge is 0 unless bottomBorderObject is set.
        /// </summary>
        private float _levelBorderBottom;

        /// <summary>
        /// Placeholders only; Awake always recomputes all four camera edges.
        /// </summary>
        private float _cameraBorderLeft = -10;
        private float _cameraBorderRight = 10;
        private float _cameraBorderTop = 60;
        private float _cameraBorderBottom;

        private static LevelBorders _instance;
        /// <summary>
        /// Found with FindObjectsOfType on first read and cached. With none in the scene it logs an
        /// error and returns null, searching again on the next read. With several it warns and
        /// keeps element 0 of the array.
        /// </summary>
        public static LevelBorders instance
        {
            get
            {
                if (_instance == null)
                {
                    LevelBorders[] levelBordersArray = FindObjectsOfType(typeof(LevelBorders)) as LevelBorders[];

                    if (levelBordersArray == null || levelBordersArray.Length == 0)
                    {
                        Debug.LogError("LevelBorders not found in scene");
                        return null;
                    }
                    
                    if (levelBordersArray.Length > 1)
                    {
                        Debug.LogWarning(string.Format("LevelBorders: more than one({0}) borders setup on scene - used first one({1})", levelBordersArray.Length, levelBordersArray[0].name));
                    }
                    
                    _instance = levelBordersArray[0];
                }

                return _instance;
            }
        }

        private void Awake()
        {
            if (leftBorderObject != null)
            {
                _levelBorderLeft = leftBorderObject.position.x;
            }
            if (rightBorderObject != null)
            {
                _levelBorderRight = rightBorderObject.position.x;
            }
            if (topBorderObject != null)
            {
                _levelBorderTop = topBorderObject.position.y;
            }
            if (bottomBorderObject != null)
            {
                _levelBorderBottom = bottomBorderObject.position.y;
            }
            if (stallingAltitudeObject != null)
            {
                _stallingAltitude = stallingAltitudeObject.position.y;
            }
            
            // With the defaults (left -10, right 10, top 60, bottom 0, both offsets 10), camera x
            // is held at exactly 0 and camera y between 10 and 50.
            _cameraBorderLeft = _levelBorderLeft + cameraHorizontalOffset;
            _cameraBorderRight = _levelBorderRight - cameraHorizontalOffset;
            _cameraBorderTop = _levelBorderTop - cameraVerticalOffset;
            _cameraBorderBottom = _levelBorderBottom + cameraVerticalOffset;
        }

        public float GetStallingAltitude()
        {
            return _stallingAltitude;
        }

        public float GetBottomBorder()
        {
            return _levelBorderBottom;
        }
        
        public float GetTopBorder()
        {
            return _levelBorderTop;
        }

        public class HitInfo
        {
            [System.Flags]
            public enum HitBorders
            {
                None = 0x00,
                Left = 0x01,
                Right = 0x02,
                Top = 0x04,
                Bottom = 0x08,
            }

            public bool hit;
            public Vector3 normal;
            public Vector3 reflectedDirection;
            public HitBorders hitBorders;
            public Vector3 toBordersDistances = Vector3.zero;
        }

        /// <summary>
        /// Looks only at where the move ends, start plus distance times the normalized direction.
        /// For each axis where the end lies outside, it sets hit, flips that axis of
        /// reflectedDirection, stores the distance from start to that edge and adds the edge flag.
        /// </summary>
        public bool CheckHit(Vector3 start, Vector3 dir, float distance, out HitInfo hitInfo)
        {
            hitInfo = new HitInfo();

            hitInfo.hit = false;
            hitInfo.normal.Set(0, 0, 0);

            // A zero distance or direction returns false and leaves reflectedDirection at zero; a
            // negative distance tests a move backwards along dir.
            if (distance == 0 || dir.sqrMagnitude <= 0)
            {
                return false;
            }
            
            dir.Normalize();

            // Example: start (0, 50), dir (0, 2), distance 20, top 60. Dir becomes (0, 1) and the
            // end is (0, 70), so Top is flagged, reflectedDirection is (0, -1) and
            // toBordersDistances.y is 60 - 50 = 10.
            Vector3 end = (start + distance * dir);

            hitInfo.reflectedDirection = dir;

            // Left is tested before right and bottom before top, so at most one edge per axis is
            // flagged.
            if (end.x < _levelBorderLeft)
            {
                hitInfo.hit = true;
                hitInfo.normal = Vector3.right;
                hitInfo.reflectedDirection.x = -hitInfo.reflectedDirection.x;
                // Distances are measured from start, so they turn negative when start is already
                // outside: start.x -12 against left -10 gives -2.
                hitInfo.toBordersDistances.x = start.x - _levelBorderLeft;
                hitInfo.hitBorders |= HitInfo.HitBorders.Left;
            }
            else if (end.x > _levelBorderRight)
            {
                hitInfo.hit = true;
                hitInfo.normal = Vector3.left;
                hitInfo.reflectedDirection.x = -hitInfo.reflectedDirection.x;
                hitInfo.toBordersDistances.x = _levelBorderRight - start.x;
                hitInfo.hitBorders |= HitInfo.HitBorders.Right;
            }

            if (end.y < _levelBorderBottom)
            {
                hitInfo.hit = true;
                // Set after the horizontal normal, so on a corner hit normal holds only the
                // vertical edge's normal while hitBorders has both flags.
                hitInfo.normal = Vector3.up;
                hitInfo.reflectedDirection.y = -hitInfo.reflectedDirection.y;
                hitInfo.toBordersDistances.y = start.y - _levelBorderBottom;
                hitInfo.hitBorders |= HitInfo.HitBorders.Bottom;
            }
            else if (end.y > _levelBorderTop)
            {
                hitInfo.hit = true;
                hitInfo.normal = Vector3.down;
                hitInfo.reflectedDirection.y = -hitInfo.reflectedDirection.y;
                hitInfo.toBordersDistances.y = _levelBorderTop - start.y;
                hitInfo.hitBorders |= HitInfo.HitBorders.Top;
            }

            return hitInfo.hit;
        }

        /// <summary>
        /// Keeps x and y inside the level rectangle; z passes through unchanged.
        /// </summary>
        public Vector3 ClampPosition(Vector3 pos)
        {
            pos.x = Mathf.Clamp(pos.x, _levelBorderLeft, _levelBorderRight);
            pos.y = Mathf.Clamp(pos.y, _levelBorderBottom, _levelBorderTop);

            return pos;
        }

        /// <summary>
        /// The offset shrinks every side: offset 2 with the default edges limits x to -8..8 and y
        /// to 2..58.
        /// </summary>
        public Vector3 ClampPosition(Vector3 pos, float offset)
        {
            pos.x = Mathf.Clamp(pos.x, _levelBorderLeft + offset, _levelBorderRight - offset);
            pos.y = Mathf.Clamp(pos.y, _levelBorderBottom + offset, _levelBorderTop - offset);

            return pos;
        }

        public Vector3 ClampCameraPosition(Vector3 pos)
        {
            pos.x = Mathf.Clamp(pos.x, _cameraBorderLeft, _cameraBorderRight);
            pos.y = Mathf.Clamp(pos.y, _cameraBorderBottom, _cameraBorderTop);

            return pos;
        }
    }
}
