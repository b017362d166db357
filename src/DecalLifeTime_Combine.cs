/*
 * Fades decals that share one combined Edelweiss mesh. Every frame it advances each DecalLifeData,
 * removes finished ones together with their projector and rebuilds the combined mesh. It then
 * writes all remaining colours back as one array. It stays idle until SetDecalMesh supplies the
 * CDecal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Edelweiss.DecalSystem;

public class DecalLifeTime_Combine : MonoBehaviour
{
    public List<DecalLifeData> decalLife = new List<DecalLifeData>();

    private CDecal m_decale;
    private Mesh m_mesh;

    void Start()
    {

    }

    void Update()
    {
        if (m_mesh == null || m_decale == null)
        {
            return;
        }
        // Walks backwards so RemoveAt does not shift entries not yet visited. Index i is used for
        // both decalLife and DecalProjectors, so the two lists must hold the same decals in the
        // same order.
        for (int i = decalLife.Count - 1; i >= 0; i--)
        {
            if (!decalLife[i].Update())
            {
                decalLife.RemoveAt(i);
                DecalProjectorBase dpBase = m_decale.DecalProjectors[i];
                m_decale.DecalProjectors.RemoveAt(i);
                m_decale.DecalMesh_Combine.RemoveProjector(dpBase);
                m_decale.Decals.UpdateDecalsMeshes(m_decale.DecalMesh_Combine);
            }
        }
        List<Color> list = new List<Color>();
        for (int i = 0; i < decalLife.Count; i++)
        {
            list.AddRange(decalLife[i].colors);
        }
        // Colours are written only when the concatenated count equals the mesh's colour count. On
        // any mismatch, the mesh keeps its previous colours for that frame.
        if (list.Count > 0 && m_mesh.colors.Length == list.Count)
        {
            m_mesh.colors = list.ToArray();
        }
    }

    public void SetDecalMesh(CDecal decal)
    {
        m_decale = decal;
        m_mesh = decal.DecalMesh;
    }
}
