/*
 * Spawns NumberOfNPC text objects at the origin in Start, each showing a yellow "@" at size 96, so
 * the two text systems can be compared: SpawnType 0 builds TextMeshPro components and any other
 * value builds legacy TextMesh components using TheFont.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {

        /// <summary>
        /// 0 selects TextMeshPro; every other value selects TextMesh.
        /// </summary>
        public int SpawnType = 0;
        public int NumberOfNPC = 12;

        public Font TheFont;


        void Awake()
        {
        }

        void Start()
        {
            // With NumberOfNPC at zero or below, nothing is spawned.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro floatingText = go.AddComponent<TextMeshPro>();

                    floatingText.alignment = TextAlignmentOptions.Center;
                    floatingText.fontSize = 96;
                    floatingText.text = "@";
                    floatingText.color = new Color32(255, 255, 0, 255);
                }
                else
                {

                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // TextMesh draws with its font's material, so the renderer's shared material
                    // is set to it; TheFont must be assigned for this branch.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
