/*
 * Jitters every visible character of the TMP text on this object each frame. ForceMeshUpdate
 * rebuilds the mesh, which restores the unshaken positions. Each of a character's four corners is
 * then offset by a random amount from 0 to Strength on x and y, and the edited vertices are pushed
 * back into every sub-mesh.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
public class ShakeText : MonoBehaviour
{
    TMP_Text CurrT;

    public float Strength;
    // Start is called before the first frame update
    void Start()
    {
        CurrT = GetComponent<TMP_Text>();

    }

    // Update is called once per frame
    void Update()
    {


        // Without this rebuild, the offsets would add up frame after frame and the letters would
        // drift.
        CurrT.ForceMeshUpdate();
        var textInfo = CurrT.textInfo;

        for (int i = 0; i < textInfo.characterCount; i++)
        {
            var charInfo = textInfo.characterInfo[i];
            if (!charInfo.isVisible)
            {
                continue;
            }

            var verts = textInfo.meshInfo[charInfo.materialReferenceIndex].vertices;
            // Corners move independently, so glyphs are distorted as well as shifted.
            for (int j = 0; j < 4; j++)
            {
                var orig = verts[charInfo.vertexIndex + j];
                verts[charInfo.vertexIndex + j] = orig + new Vector3((UnityEngine.Random.Range(0, Strength)), (UnityEngine.Random.Range(0, Strength)), 0);
            }



        }

        for (int i = 0; i < textInfo.meshInfo.Length; i++)
        {
            var meshInfo = textInfo.meshInfo[i];
            meshInfo.mesh.vertices = meshInfo.vertices;
            CurrT.UpdateGeometry(meshInfo.mesh, i);
        }

    }
}
