/*
 * Parses a text tile map of key=value lines into a header, a tileset name and any number of
 * integer layers. It then answers layer and cell lookups and converts between world and map
 * coordinates. ParseTextFile runs the section parsers in a fixed order: header, tilesets, then
 * layers until the text ends. Each parser takes the shared line index and returns where the next
 * one starts, so the input must match the expected line layout exactly. Tools provides the line
 * readers the sections inherit. Optimize merges child meshes into one combined object, and
 * OnDestroy frees it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace RALRENOR {
    namespace App {
        public class CTileMap : MonoBehaviour
        {
            //
            // Tile ids used in the map layers.
            //
            public enum ID {
                /// <summary>
                /// Values are not contiguous. OUTPOST_n runs 0x70 to 0x7F, and each
                /// OUTPOST_n_LOOKAT is that value plus 0x80, so 0xF0 to 0xFF. Walls are 0x10 to
                /// 0x1F, numbers 0x20 to 0x29, directions and actions 0x80 to 0x8D, and enemies
                /// 0xB0 to 0xB9. MAX_ID follows ENEMY09 at 0xBA, which is below the LOOKAT values.
                /// </summary>
                NONE = 0x00,
                PLAYER_START = 0x01,
                DOORWAY = 0x02,
                PLAYER_OUTPOST = 0x05,
                OUTPOST_0 = 0x0070,
                OUTPOST_1,
                OUTPOST_2,
                OUTPOST_3,
                OUTPOST_4,
                OUTPOST_5,
                OUTPOST_6,
                OUTPOST_7,
                OUTPOST_8,
                OUTPOST_9,
                OUTPOST_A,
                OUTPOST_B,
                OUTPOST_C,
                OUTPOST_D,
                OUTPOST_E,
                OUTPOST_F,
                OUTPOST_0_LOOKAT = 0x00F0,
                OUTPOST_1_LOOKAT,
                OUTPOST_2_LOOKAT,
                OUTPOST_3_LOOKAT,
                OUTPOST_4_LOOKAT,
                OUTPOST_5_LOOKAT,
                OUTPOST_6_LOOKAT,
                OUTPOST_7_LOOKAT,
                OUTPOST_8_LOOKAT,
                OUTPOST_9_LOOKAT,
                OUTPOST_A_LOOKAT,
                OUTPOST_B_LOOKAT,
                OUTPOST_C_LOOKAT,
                OUTPOST_D_LOOKAT,
                OUTPOST_E_LOOKAT,
                OUTPOST_F_LOOKAT,
                WALL00 = 0x0010,
                WALL01,
                WALL02,
                WALL03,
                WALL04,
                WALL05,
                WALL06,
                WALL07,
                WALL08,
                WALL09,
                WALL0A,
                WALL0B,
                WALL0C,
                WALL0D,
                WALL0E,
                WALL0F,
                NUMBER_0 = 0x0020,
                NUMBER_1,
                NUMBER_2,
                NUMBER_3,
                NUMBER_4,
                NUMBER_5,
                NUMBER_6,
                NUMBER_7,
                NUMBER_8,
                NUMBER_9,
                UP = 0x0080,
                DOWN,
                LEFT,
                RIGHT,
                UPRIGHT,
                DOWNRIGHT,
                DOWNLEFT,
                UPLEFT,
                ROTATE_RIGHT,
                ROTATE_LEFT,
                FOURWAY,
                STOP,
                JUMP,
                ATTACK,
                WORLD_MAP_PLAYER = 0xA4,
                NPC_FRIENDLY = 0xA6,
                ENEMY00 = 0xB0,
                ENEMY01,
                ENEMY02,
                ENEMY03,
                ENEMY04,
                ENEMY05,
                ENEMY06,
                ENEMY07,
                ENEMY08,
                ENEMY09,
                MAX_ID
            };
           


            /// <summary>
            /// Each reader handles one key=value line, split at every '='. Only the first two
            /// pieces are used, so "a=b=c" yields the value "b".
            /// </summary>
            public class Tools
            {
                public Tools()
                {
                    
                }       

				/// <summary>
				/// Returns -1 when the key differs, so a stored -1 and a wrong key look the same. A
				/// non-numeric value throws from Convert.ToInt32.
				/// </summary>
				public int GetInt(String id, String line)
                {
                    String[] tokens = line.Split(new string[]{"="}, StringSplitOptions.None);


                    {
                        if(tokens[0] == id) 
                        {
                            return Convert.ToInt32(tokens[1]); 
                        }
                    }

                    return -1; 
                }

                /// <summary>
                /// Returns String.Empty when the key differs. Tileset.Parse uses that empty result
                /// as its signal to stop.
                /// </summary>
                public String GetString(String id, String line)
                {
                    String[] tokens = line.Split(new string[]{"="}, StringSplitOptions.None);

                     {
                        if(tokens[0] == id) 
                        {
                            return tokens[1]; 
                        }
                    }

                    return String.Empty; 
                }
                        
                /// <summary>
                /// Returns the key itself on a match. Otherwise it logs the expected key and
                /// returns String.Empty, which Layer.Parse tests to decide whether data rows
                /// follow.
                /// </summary>
                public String GetToken(String id, String line)
                {
                    String[] tokens = line.Split(new string[]{"="}, StringSplitOptions.None);

                    {
                        if(tokens[0].CompareTo(id)==0) 
                        {
                            return tokens[0]; 
                        }
                        else 
                        {

                            Debug.Log("UNKNOWN TOKEN:->'" + id + "'<-"); 
                        }
                            
                    }

                    return String.Empty; 
                }

                /// <summary>
                /// Always returns width entries. Empty pieces from doubled or trailing commas are
                /// dropped, and missing numbers leave zeros. More than width numbers throw on the
                /// array index. Example: width 4 and "3,,7," give 3, 7, 0, 0.
                /// </summary>
                public int[] GetIntArray(int width, String line)
                {
                    int[] data = new int[width];

                    String[] numbers = line.Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);


                    for(int unit = 0; unit < numbers.Length; unit++)
                    {
                        data[unit] = Convert.ToInt32(numbers[unit]); 
                    }
                    return data;
                }              
            }

            /// <summary>
            /// width and height size every layer's data array and drive GetCell and both coordinate
            /// conversions.
            /// </summary>
            public class Header: CTileMap.Tools
            {
                public int width = 0; 
                public int height= 0; 
                public int tilewidth= 0; 
                public int tileheight= 0; 

                public String orientation;

                public Header()
                {
                    
                }
                

                /// <summary>
                /// Reads six lines in fixed order: the marker, width, height, tilewidth, tileheight
                /// and orientation. It advances one line per field even when the key does not
                /// match, in which case that field gets -1 or an empty string.
                /// </summary>
                public int Parse(String[] lines, int i)
                {
                    GetToken("[header]", lines[i]); i++;

                    width = GetInt("width", lines[i]); i++;
                    height = GetInt("height", lines[i]); i++;
                    tilewidth = GetInt("tilewidth", lines[i]); i++;
                    tileheight = GetInt("tileheight", lines[i]); i++;
                    orientation = GetString("orientation", lines[i]); i++;

                    return i; 
                }                
            } 

            public class Tileset: CTileMap.Tools
            {
                public String tileset;
                public int tileWidth; 
                public int tileHeight; 
                public int unknownA; //number
                public int unknownB; //number

                public Tileset()
                {
                    
                }


                public int Parse(String[] lines, int i)
                {
                    GetToken("[tilesets]", lines[i]); i++;

                    String name = tileset;
                    // Keeps only the last tileset value. Trace with "tileset=a", "tileset=b",
                    // "[layer]": tileset becomes null, then "a", then "b". The loop stops on
                    // "[layer]" with i one past it.
                    do{
                        tileset = name;
                        name = GetString("tileset", lines[i]); i++;
                    } while (name != String.Empty) ;

                    // Steps back one line so the caller reads the line that did not match,
                    // normally the next section marker, again.
                    return i-1; 
                }                    
            }

            /// <summary>
            /// index is the layer's position in m_Layers, and type is the name matched by
            /// GetLayerNames and GetLayerIndex. data holds width*height values row by row in file
            /// order, or stays null when the data line is missing.
            /// </summary>
            public class Layer: CTileMap.Tools
            {
                public int index; 
                public String type;
                public int[] data;

                public Layer()
                {
                    
                }

                /// <summary>
                /// Consumes three lines: the marker, "type=" and "data". Only when the data key
                /// matches does it also read exactly height rows. Otherwise the next line is
                /// treated as the following layer's marker.
                /// </summary>
                public int Parse(Header pHeader, String[] lines, int i)
                {
                    String token = GetToken("[layer]", lines[i]); i++;
                    type = GetString("type", lines[i]) ; i++; 

				int row = 0;
                    token = GetToken("data", lines[i]); i++;

                    if(!String.IsNullOrEmpty(token)) {

                        data = new int[pHeader.width*pHeader.height];

                        // Text row y fills data from y*width to y*width+width-1. row holds that
                        // starting offset.
                        for (int y = 0; y < pHeader.height; y++)
                        {
							int[] edata = GetIntArray(pHeader.width, lines[i]); i++;
							for(int x = 0; x < pHeader.width; x++)
                            {
							    data[row + x] = edata[x];
							    // Zero stays zero and every other value drops by one, so a file
							    // row "0,5,1" is stored as 0, 4, 0.
							    if(data[row + x] == 0) continue;
                                data[row + x]--; //Note: Subtract the color numbers in the maps by 1 to map tiles correctly
							}
							row += pHeader.width; 
                        }

                    }

                    return i;                    

                }
                   
            } 

            /// <summary>
            /// m_Header is null until ParseTextFile runs and again after Clear. GetCell and the
            /// coordinate conversions need it set.
            /// </summary>
            public Header m_Header; 
            public List<Tileset> m_Tilesets = new List<Tileset>();
            public List<Layer> m_Layers = new List<Layer>();

            public float depth;
            /// <summary>
            /// Combined mesh object created by Optimize and freed in OnDestroy.
            /// </summary>
            private GameObject m_pComboObj ;  


            public void Clear() {
                m_Layers.Clear(); 
                m_Tilesets.Clear(); 
                m_Header = null; 
            }

            /// <summary>
            /// Returns true whenever it returns, since ok is never changed. Malformed or truncated
            /// text surfaces as an exception from the readers or from indexing past the last line.
            /// </summary>
            public bool ParseTextFile(String data ) {

                bool ok = true; 

                //convert everything to lines.
                String[] lines = data.Split( new String[]{"\r\n","\n"}, StringSplitOptions.RemoveEmptyEntries) ;

                // The split drops blank lines, so they never count toward the fixed line layouts.
                // Both CRLF and LF endings are accepted.
                int i = 0;


                //header
                m_Header = new Header();
                i = m_Header.Parse(lines, i); 



                //tileset 
                Tileset pTileset = new Tileset();  
                // The lists are replaced, not appended to, so parsing another file discards the
                // previous tilesets and layers.
                m_Tilesets = new List<Tileset>(); 
                m_Tilesets.Add(pTileset); 

                i = pTileset.Parse(lines, i); 

                int layerCount = 0; 

                //object & level layers
                m_Layers = new List<Layer>();

                // Each layer consumes at least three lines, so the loop always advances. The final
                // layer must be complete, or its reads run past the end.
                while(i< lines.Length)
                {
                    Layer pLayer = new Layer(); 

                    pLayer.index = layerCount; 
                    m_Layers.Add(pLayer); 
                    i = pLayer.Parse(m_Header, lines, i); 

                    layerCount ++; 
                }
                return ok;
            }

            /// <summary>
            /// Returns, in file order, the types that begin with prefix using an ordinal match. A
            /// null or empty prefix, the default, returns an empty list rather than every layer.
            /// </summary>
            public List<String> GetLayerNames(String prefix = null)
            {
                List<String> pArray = new List<String>(); 

                foreach(Layer pLayer in m_Layers) {

                    if( prefix != null && 
                        prefix != String.Empty &&
                        (pLayer.type).Length >= prefix.Length &&
                        (pLayer.type).Substring(0, prefix.Length)==prefix
                       ) {
                        pArray.Add(pLayer.type); 
                    }
                }

                return pArray; 
            }

            /// <summary>
            /// The first layer whose type compares equal with the culture-aware CompareTo wins, and
            /// -1 means none. The index equals the layer's list position, because ParseTextFile
            /// numbers layers in order.
            /// </summary>
            public int GetLayerIndex(String layerId)
            {
                foreach(Layer pLayer in m_Layers) {
					if(pLayer.type.CompareTo(layerId)==0) {
						return pLayer.index;
					}
                }
                return -1; 
            }

            /// <summary>
            /// Out-of-range coordinates are clamped to the edge, then y is flipped by default so
            /// that y 0 reads the last text row. With height 10: y 0 reads row 9, y 12 clamps to 9
            /// and reads row 0. The layer index is not checked.
            /// </summary>
            public int GetCell(int layer, int x, int y, bool yFlip=true)
            {
                int width = m_Header.width; 
                //clamp
                if(x<0)
                {
                    x=0; 
                }

                if(x>=m_Header.width) 
                {
                    x=m_Header.width-1; 
                }

                if(y<0) 
                {
                    y=0;
                }

                if(y>=m_Header.height) 
                {
                    y=m_Header.height-1;
                }

                if(yFlip) {
                    y= (m_Header.height-1) - y;
                }

                return m_Layers[layer].data[ y*width + x]; 
            }

            public Vector2 playerPosition { get; set; }

            /// <summary>
            /// Floors world x and z to a cell and flips z into a text row. With height 10, (3.7, 0,
            /// 2.2) gives (3, 7). Nothing is clamped, so x of -0.5 gives -1.
            /// </summary>
            public Vector2 WorldPosToMapPos(Vector3 pos) {
                int cellX = (int)Mathf.Floor(pos.x)  ;
                int cellY = (int)Mathf.Floor(pos.z) ;

                // The returned y is already a text row, so GetCell(layer, 3, 7, false) reads the
                // same cell as GetCell(layer, 3, 2).
                return new Vector2(cellX, m_Header.height-1 - cellY );
            }

            /// <summary>
            /// Inverse for whole cells: with height 10, (3, 7) gives (3, 0, 2), the cell's lower x
            /// and z corner at height 0.
            /// </summary>
            public Vector3 MapPosToWorldPos(Vector2 pos) {
                return new Vector3( pos.x, 0, m_Header.height-1f - pos.y );
            }

            /// <summary>
            /// The combined mesh was made with new Mesh, which destroying its GameObject does not
            /// free, so it is destroyed on its own first.
            /// </summary>
            void OnDestroy() {
                if (m_pComboObj) {
                    Destroy(m_pComboObj.GetComponent<MeshFilter>().mesh);
                    m_pComboObj.GetComponent<MeshFilter>().mesh = null;
                    Destroy(m_pComboObj);
                }
            }

            /// <summary>
            /// Order matters: hoist the box colliders, merge every child mesh into one static
            /// object, destroy the originals, then delete colliders at fixed local coordinates.
            /// Filters and renderers are paired by index, so every MeshFilter needs a MeshRenderer
            /// on the same object, and at least one must exist to supply the material.
            /// </summary>
            [AdvancedInspector.Inspect]
            public void Optimize() {
                // Filters are gathered before any change, so the combo object created below is not
                // among them.
                MeshFilter[] filters = this.GetComponentsInChildren<MeshFilter>();

                BoxCollider[] colliders = this.GetComponentsInChildren<BoxCollider>();
                if( colliders.Length > 0 ) 
                {

                    // Moving each collider object directly under this object keeps it from being
                    // destroyed along with its old parent below. Each one is also marked static.
                    for (int i = 0; i < colliders.Length; i++) {
                        colliders[i].gameObject.transform.parent = this.transform;
                        colliders[i].gameObject.isStatic = true;
                    }
                }

                if (filters.Length > 0) {
                    MeshRenderer[] renderers = this.GetComponentsInChildren<MeshRenderer>();        


                    CombineInstance[] combine = new CombineInstance[filters.Length];
                    for (int i = 0; i < filters.Length; i++) {
                        combine[i].mesh = filters[i].sharedMesh;
                        // Expresses each mesh in this object's local space, so it lines up under
                        // the combo, which has identity rotation and unit scale and is moved only
                        // along z by depth.
                        combine[i].transform = this.gameObject.transform.worldToLocalMatrix * filters[i].transform.localToWorldMatrix;

                        // The originals are hidden at once, because their destruction below is
                        // deferred.
                        renderers[i].enabled = false;
                        renderers[i].gameObject.SetActive(false);

                    }



                    //optimze.
                    m_pComboObj = new GameObject("ComboMesh");
                    m_pComboObj.transform.parent = this.gameObject.transform;
                    Vector3 localPosition = Vector3.zero; 
                    localPosition.z = depth;
                    m_pComboObj.transform.localPosition = localPosition; 
                    m_pComboObj.transform.localRotation = Quaternion.identity;
                    m_pComboObj.transform.localScale = Vector3.one;
                    m_pComboObj.layer = this.gameObject.layer;

                    MeshFilter filter = m_pComboObj.AddComponent<MeshFilter>();

                    MeshRenderer renderer = m_pComboObj.AddComponent<MeshRenderer>();
                    renderer.enabled = true;
                    renderer.sharedMaterial = renderers[0].sharedMaterial;

                    m_pComboObj.transform.GetComponent<MeshFilter>().mesh = new Mesh();

                    // Both flags are true, giving one submesh with the matrices applied, so every
                    // tile draws with the first renderer's material.
                    m_pComboObj.transform.GetComponent<MeshFilter>().sharedMesh.CombineMeshes(combine, true, true);
                    m_pComboObj.transform.gameObject.active   = true;

                    m_pComboObj.gameObject.isStatic = true;
                    // This overrides the layer copied from this object a few lines above.
                    m_pComboObj.layer = LayerMask.NameToLayer("StaticGeometry");

                    for (int i = 0; i < filters.Length; i++) {
                        // This destroys the parent of each renderer's object, so every mesh must
                        // sit under its own child; an earlier combo sits directly under this object
                        // and is destroyed itself. Destroy is deferred, so the loop still sees
                        // valid objects.
                        Transform parent = renderers[i].gameObject.transform.parent;
                        Destroy (parent == this.transform ? renderers[i].gameObject : parent.gameObject);
                    }

                }

                // Queried again after the destroys. Objects pending destruction can still appear,
                // hence the null check. This call skips inactive objects, including the renderer
                // objects hidden above.
                colliders = this.GetComponentsInChildren<BoxCollider>();        

                // A set, so an object with several matching colliders is destroyed only once.
                HashSet<GameObject> removeList = new HashSet<GameObject>(); 
                if (colliders.Length > 0) {
                    for (int i = 0; i < colliders.Length; i++) {
                        if(colliders[i]!=null) {
                            GameObject pGo = colliders[i].gameObject; 

                            Vector3 position = pGo.transform.localPosition; 

                            // Exact float comparison with fixed local values, so an object at x
                            // 4.0001 is kept.
                            if( position.x == 4 || position.x == 48 || position.y == 7 || position.y == 32 )
                            {
                                removeList.Add(pGo); 
                            }
                        }
                    }

                    foreach(GameObject go in removeList) {
                        Destroy(go);


                    }
                }
                removeList.Clear(); 
            } 





        }

    }
}
