/*
 * Edit-mode tool that places map nodes (enemies, pickups, traps), can hold its object's position
 * and rotation fixed, and draws the nodes and a floor grid as scene gizmos. Each Add method
 * appends to the working list m_Nodes, then MakeEditableNodes copies that list into the serialized
 * m_EditableNodes array. Gizmo drawing reads that array, and it is what survives a reload. Update
 * runs the freeze logic by comparing this frame's settings with the m_Old* copies from the frame
 * before. In play mode, or outside the editor, the component removes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using RALRENOR.Framework;
using System.Linq;

namespace RALRENOR {
    namespace App {
        
        [Serializable]
        [ExecuteInEditMode]
        public class CMapEditor : MonoBehaviour
        {
            /// <summary>
            /// One placed marker: its type, a colour set per type by the Add methods, and its
            /// position in this object's local space.
            /// </summary>
            [Serializable]
            public class CBaseMapNode
            {
                public eMapNodeType m_MapNodeId;
                public Color m_Color;
                public Vector3 m_Pos;
            }

            
            [Serializable]
            public class CWaypoint
            {
                public Vector3 m_Pos;
            }
            [Serializable]
            public class CPath
            {
                public String m_Name;
                public bool isLooped;
                public bool isCurved;
                public CWaypoint[] m_Waypoints;
            }
            /// <summary>
            /// Grid size in cells and the drawing mode, read by DrawCheckerboard. mapWidth and
            /// mapHeight read and write m_Width and m_Height directly.
            /// </summary>
            [Serializable]
            public class CMapLayer
            {
                public String m_Name;
                public int m_Width;
                public int m_Height;
                public bool m_bFilled;
                public bool m_bCheckerboard;

                public int mapWidth{get{return m_Width;}set{m_Width=value;}}
                public int mapHeight{get{return m_Height;}set{m_Height=value;}}
            }


            /// <summary>
            /// Chooses whether the frozen position and rotation are held and restored in world or
            /// in local coordinates.
            /// </summary>
            public Space space;

            public bool m_bFreezePosition = false;
            public bool m_bFreezeRotation = false;
            
            /// <summary>
            /// Working list that the Add methods append to. It is null until Awake builds it.
            /// </summary>
            private List<CBaseMapNode> m_Nodes;
            public Vector3[] pts;
            public CMapLayer m_Layer;
            public string m_SelectionType;
            public int m_SelectionIndex;

            //extra node information, which can prune dead nodes, optimize drawing, and store final outcome of our 
            //map editor. 
            public CBaseMapNode[] m_EditableNodes; 
            public CPath[] m_Paths;
            public bool m_bConstrain2D = true; 

            /// <summary>
            /// OnDrawGizmos has no case for EMPTY, so EMPTY nodes get the default icon.
            /// </summary>
            public enum eMapNodeType
            {
                EMPTY = 0,
                ENEMY = 1,
                PLAYER = 2 ,
                NPC = 3,
                PICKUP = 4,
                TRAP = 5
            };

            /// <summary>
            /// The previous frame's settings. When they differ from the current ones, freezing has
            /// just started or space has changed, and that is the only time the held transform is
            /// captured.
            /// </summary>
            private Space m_OldSpace;
            private bool  m_OldFreezePosition = false;
            private bool  m_OldFreezeRotation = false;
            
            /// <summary>
            /// The held position and rotation, stored in whichever space was active when they were
            /// captured.
            /// </summary>
            private Vector3 m_Position = Vector3.zero;
            private Quaternion m_Rotation = Quaternion.identity;

            /// <summary>
            /// The Range attributes only limit the Inspector sliders. m_IconHeightAboveGround lifts
            /// each node icon above its point.
            /// </summary>
            [Range(0.3f, 2f)]
            public float m_IconHeightAboveGround; 
            [Range(0.4f, 2f)]     
            public float handleSize = 0.4f;
            [Range(0.4f, 2f)]
            public float pickSize = 0.6f;    

            public Texture m_TilesetTexture;
            public float tileX;
            public float tileY;

            void Awake()
            {
                // Destroy is deferred, so in play mode the rest of Awake still runs once.
                if(Application.isPlaying) {
                    Destroy(this); 
                }
                
                // m_Nodes is not serialized and is recreated on every Awake from the saved
                // m_EditableNodes, so nodes added earlier are kept on reload.
                m_Nodes = m_EditableNodes != null ? new List<CBaseMapNode>(m_EditableNodes) : new List<CBaseMapNode>();

                MakeEditableNodes();
            }

            /// <summary>
            /// Must follow every change to m_Nodes. Without it a new node is neither drawn nor
            /// saved, since both use m_EditableNodes. Before Awake has built the list, it does
            /// nothing.
            /// </summary>
            public void MakeEditableNodes()
            {
                if(m_Nodes == null)
                    return;
                
                m_EditableNodes = m_Nodes.ToArray();
            }

            // Update is called once per frame
            void Update () {
                // Outside the editor, the component removes itself and skips the rest of the
                // frame.
                if(Application.isEditor == false ) {
                    Destroy(this); 
                    return;      
                }
                if(m_bFreezePosition) {
                    //update internal position
                    if(m_bFreezePosition != m_OldFreezePosition || this.space != m_OldSpace) {
                        // The transform is captured only on the frame when freezing turns on or
                        // space changes. Every later frame writes the held value back, undoing any
                        // move made in between.
                        this.m_Position = this.space == Space.World?this.transform.position:this.transform.localPosition;
                    }


                    if(this.space == Space.World)
                    {
                        this.transform.position = this.m_Position;
                    }
                    else
                    {
                        this.transform.localPosition = this.m_Position;
                    }

                }


                // Rotation follows the same capture-then-restore rule as position, independently
                // of it.
                if(m_bFreezeRotation) {

                    //update internal rotation
                    if(m_bFreezeRotation != m_OldFreezeRotation || this.space != m_OldSpace) {
                        this.m_Rotation = this.space == Space.World?this.transform.rotation:this.transform.localRotation;
                    }


                    if(this.space == Space.World)
                    {
                        this.transform.rotation = this.m_Rotation;
                    }
                    else
                    {
                        this.transform.localRotation = this.m_Rotation;
                    }

                }

                // These are saved every frame, even when nothing is frozen. Turning a freeze off
                // and on again therefore recaptures the current transform instead of snapping back
                // to an old one.
                this.m_OldSpace = this.space;
                this.m_OldFreezePosition = this.m_bFreezePosition;
                this.m_OldFreezeRotation = this.m_bFreezeRotation;
            }

            /// <summary>
            /// New nodes start at the local origin, since m_Pos is left at zero. Pickups are green,
            /// traps blue and enemies red.
            /// </summary>
            public void AddPickup()
            {

                CBaseMapNode pNode = new CBaseMapNode(); 
                pNode.m_MapNodeId = eMapNodeType.PICKUP; 
                pNode.m_Color = Color.green;

                m_Nodes.Add( pNode ); 

                MakeEditableNodes(); 
            }

            public void AddTrap()
            {

                CBaseMapNode pNode = new CBaseMapNode(); 
                pNode.m_MapNodeId = eMapNodeType.TRAP; 
                pNode.m_Color = Color.blue;

                m_Nodes.Add( pNode ); 

                MakeEditableNodes(); 
            }


            public void AddEnemy()
            {

                CBaseMapNode pNode = new CBaseMapNode(); 
                pNode.m_MapNodeId = eMapNodeType.ENEMY; 
                pNode.m_Color = Color.red;



                m_Nodes.Add( pNode ); 


                MakeEditableNodes(); 
            }

            /// <summary>
            /// The grid is drawn first, even when there are no nodes. m_Layer has to be assigned,
            /// because DrawCheckerboard reads it without a null check.
            /// </summary>
            void OnDrawGizmos() {
                DrawCheckerboard(); 

                if(this.m_EditableNodes==null) {
                    return; 
                }

                for(int i=0; i<this.m_EditableNodes.Length; i++)
                {
                    Vector3 pos = this.m_EditableNodes[i].m_Pos;
                    // m_Pos is local, so the icons follow the object when it moves, rotates or
                    // scales.
                    pos = this.gameObject.transform.TransformPoint(pos); 

                    // The default icon covers EMPTY and any unlisted value. Gizmos.DrawIcon looks
                    // these names up in the project's Gizmos folder.
                    string LDImgFile = "SvZ/ART_ITEM_HUNKOFMEAT.png"; 
                    switch(this.m_EditableNodes[i].m_MapNodeId)
                    {
                        case eMapNodeType.ENEMY:
                            LDImgFile = "SvZ/ZombieType01.png";
                            break; 
                        case eMapNodeType.PICKUP:
                            LDImgFile = "SvZ/ART_ITEM_HUNKOFMEAT.png";
                            break; 
                        case eMapNodeType.NPC:
                            LDImgFile = "SvZ/PICKUP_Grenade.png";
                            break; 
                        case eMapNodeType.TRAP:
                            LDImgFile = "SvZ/ART_ITEM_HUNKOFMEAT.png";
                            break; 
                        case eMapNodeType.PLAYER:
                            LDImgFile = "SvZ/ART_ITEM_HUNKOFMEAT.png";
                            break; 
                    }

                    // The icon sits m_IconHeightAboveGround above the node along world up. The
                    // last argument lets it scale with camera distance.
                    Gizmos.DrawIcon(pos + (Vector3.up*m_IconHeightAboveGround), LDImgFile, true); 

                }
            }

            /// <summary>
            /// Draws the layer around the object's local position, used as world coordinates since
            /// Gizmos.matrix is not set here. Checkerboard mode draws one unit cube per cell;
            /// otherwise it draws a single solid or wire box.
            /// </summary>
            void DrawCheckerboard() {

                float w = this.m_Layer.m_Width;
                float h = this.m_Layer.m_Height;

                bool checkerboard = this.m_Layer.m_bCheckerboard; 
                bool filled = this.m_Layer.m_bFilled;

                Vector3 t = this.gameObject.transform.localPosition; 

                // The box size is half the cell counts: a 10 by 6 layer draws a box of 5 by 1 by
                // 3.
                float d_w = w/2f; 
                float d_h = h/2f; 


                if(checkerboard == true)
                {
                    d_w = 0.5f; 
                    d_h = 0.5f; 

                    // Fractional sizes are truncated. Columns map to x and rows to z. A 4-wide
                    // layer gives columns 0 to 3 and x offsets of -2, -1, 0 and 1 from the centre.
                    for(int row =0; row<(int)h; row++) {
                        for(int col=0; col<(int)w; col++) {

                            //.deltaPos
                            int new_x = col - (int)(w/2f)  ;
                            int new_y = row - (int)(h/2f)  ;

                            //.even
                            if( ((row+col) & 1) == 0 )
                            {
                                // Cells whose row plus column is even are white and the rest
                                // black, both at 0.2 alpha. Every cube sits 0.4 below the object's
                                // height.
                                Gizmos.color = new Color(1,1,1, 0.2f);
                                Gizmos.DrawCube( new Vector3(t.x + new_x , t.y - 0.4f , t.z + new_y), new Vector3 ( 1,1,1  )    );
                            } else {
                                Gizmos.color = new Color(0,0,0, 0.2f);
                                Gizmos.DrawCube( new Vector3(t.x + new_x , t.y - 0.4f , t.z + new_y), new Vector3 ( 1,1,1  )    );
                            }
                            
                        }
                    }
                } else if(filled == true) {
                    Gizmos.color = new Color(1,1,1, 0.2f);
                    Gizmos.DrawCube(t, new Vector3(d_w,1,d_h));                   
                }
                else
                {
                    //whiteframe 
                    Gizmos.color = new Color(1,1,1, 0.2f);
                    Gizmos.DrawWireCube(t, new Vector3(d_w,1,d_h));
                }

            }

        }

    }
}
