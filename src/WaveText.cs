/*
 * Each frame rebuilds the text mesh and moves each visible character's four vertices up or down by
 * a sine of time and x position. It then writes the edited vertex arrays back into every sub-mesh,
 * so the text waves.
 */
using TMPro;
using UnityEngine;

public class WaveText : MonoBehaviour
{
    TMP_Text CurrT;
    public float Strength;

    void Start()
    {
        CurrT = GetComponent<TMP_Text>();
    }

    void Update()
    {
        // Regenerates clean vertices so the offsets start fresh each frame instead of piling up on
        // the previous frame's.
        CurrT.ForceMeshUpdate();

        var textInfo = CurrT.textInfo;

        for (int i = 0; i < textInfo.characterCount; i++)
        {
            var character = textInfo.characterInfo[i];

            if (!character.isVisible)
                continue;

            var vertices = textInfo.meshInfo[character.materialReferenceIndex].vertices;

            for (int j = 0; j < 4; j++)
            {
                var orig = vertices[character.vertexIndex + j];
                vertices[character.vertexIndex + j] = orig + new Vector3(0, Mathf.Sin(Time.time * 2f + orig.x * 0.01f) * Strength, 0);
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
