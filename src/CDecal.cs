/*
 * Builds projected decals at hit points on terrain or mesh colliders through the DS_Decals,
 * DecalsMesh and DecalsMeshCutter types. Single decals each instantiate their own prefab copy,
 * parent it under one static collection object and attach a DecalLifeTime component. Combined
 * decals share one DecalsMesh per CDecal instance; that instance lazily creates the object, the
 * DS_Decals reference and the mesh on the first call. It tracks projectors in a list that stays
 * index-aligned with the decalLife list of its DecalLifeTime_Combine. Every path ends in the
 * static CreatDecale, which places and cuts the projector and pushes the result to DS_Decals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Edelweiss.DecalSystem;

public class CDecal
{
	public const float DEFAULT_CULLINGANGLE = 180.0f;
	public const float DEFAULT_MESH_OFFSET = 0.001f;
	/// <summary>
	/// Cap for the combined list. The check in CreatDecale_Combine uses '&gt;', so at 50 entries a
	/// new decal is still added (51); from then on each add first drops one, so the list holds at
	/// most 51.
	/// </summary>
	public const int DEFAULT_MAX_DECALE_AMNOUNT = 50;

	GameObject decalGameObject = null;
	public GameObject DecalGameObject
	{
		get
		{
			return decalGameObject;
		}
	}

    public GameObject decalPrefab = null;

    DS_Decals m_Decal = null;
    public DS_Decals Decals
    {
        get
        {
            return m_Decal;
        }
    }
	public Mesh DecalMesh
	{
		get
		{
            return  decalGameObject == null ? null : decalGameObject.GetComponentInChildren<MeshFilter>().mesh;
		}
	}

	/// <summary>
	/// Static and shared by all single decals from every CDecal instance; created on the first
	/// single decal and reused afterwards.
	/// </summary>
	public static GameObject singleDecaleFather = null;

    DecalsMesh decaleMesh_Combine = null;
	public DecalsMesh DecalMesh_Combine
	{
		get
		{
			return decaleMesh_Combine;
		}
	}

    DecalLifeTime_Combine combineDecalLife = null;

	/// <summary>
	/// Resets the combined mesh, the projector list and the prefab, but keeps decalGameObject,
	/// m_Decal and combineDecalLife. decalPrefab must be assigned again before combined decals
	/// work, because the core method returns null with an error when the prefab is null.
	/// </summary>
	public void ClearDecal()
	{
		decaleMesh_Combine = null;
		projects.Clear ();
		decalPrefab = null;
	}

	List<DecalProjector> projects = new List<DecalProjector>();
	public List<DecalProjector> DecalProjectors
	{
		get
		{
			return projects;
		}
	}

    /// <summary>
    /// Each call instantiates a separate copy of decaleObject and builds a fresh DecalsMesh for it.
    /// Null is returned when the copy has no DS_Decals in its children.
    /// </summary>
    public static DS_Decals CreatDecale_Single(GameObject decaleObject, Vector3 hitPoint, Vector3 hitNormal, Collider hitCollider, int uvIndex, Vector3 decalScale, float cullingAngle, float meshOffset, float lastTime, float fadeTime)
    {
        if (singleDecaleFather == null)
        {
            singleDecaleFather = new GameObject("Decals_Single_Collection");
        }
        GameObject s_Sd = (LoadMachine.InstantiateObject(decaleObject)) as GameObject;
        DS_Decals s_D = s_Sd.GetComponentInChildren<DS_Decals>();
        if (s_D == null)
        {
            return null;
        }
        CreatDecale(s_D, new DecalsMesh(s_D), hitPoint, hitNormal, hitCollider, uvIndex, decalScale, cullingAngle, meshOffset);
        // Parenting and the lifetime component are applied only after the mesh has been built on
        // the new copy.
        s_Sd.transform.parent = singleDecaleFather.transform;
        s_Sd.AddComponent<DecalLifeTime>().SetLifeTime(lastTime, fadeTime);
        return s_D;
    }
    public static DS_Decals CreatDecale_Single(GameObject decaleObject, RaycastHit hitInfo, int uvIndex, Vector3 decalScale, float cullingAngle, float meshOffset, float lastTime, float fadeTime)
    {
        return CreatDecale_Single(decaleObject, hitInfo.point, hitInfo.normal, hitInfo.collider, uvIndex, decalScale, cullingAngle, meshOffset, lastTime, fadeTime);
    }
    public static DS_Decals CreatDecale_Single(GameObject decaleObject, RaycastHit hitInfo, int uvIndex, Vector3 scale, float lastTime, float fadeTime)
    {
        return CreatDecale_Single(decaleObject, hitInfo, uvIndex, scale, DEFAULT_CULLINGANGLE, DEFAULT_MESH_OFFSET, lastTime, fadeTime);
    }

	/// <summary>
	/// Core of the combined path; the public overloads all reach it with the decalPrefab field as
	/// the prefab.
	/// </summary>
	DecalProjector CreatDecale_Combine(GameObject prefab, Vector3 hitPoint, Vector3 hitNormal, Collider hitCollider, int uvIndex, Vector3 decalScale, float cullingAngle, float meshOffset, float stayTime, float fadeTime)
	{
        if (prefab == null)
        {
            Debug.LogError("prefab null");
            return null;
        }
        if (hitCollider==null)
        {
            return null;
        }
        // On the first call the shared object is created, and its DecalLifeTime_Combine gets a
        // reference back to this CDecal.
        if (decalGameObject == null)
        {
            decalGameObject = (LoadMachine.InstantiateObject(prefab)) as GameObject;

            combineDecalLife = decalGameObject.AddComponent<DecalLifeTime_Combine>();
            combineDecalLife.SetDecalMesh(this);
        }
        if (m_Decal == null)
        {
            m_Decal = decalGameObject.GetComponentInChildren<DS_Decals>();
        }
        DS_Decals s_Decals = m_Decal;
        if (s_Decals == null)
            return null;

        if (decaleMesh_Combine == null)
        {
            decaleMesh_Combine = new DecalsMesh(s_Decals);
        }

        DecalProjector m_newProject = CreatDecale(s_Decals, decaleMesh_Combine, hitPoint, hitNormal, hitCollider, uvIndex, decalScale, cullingAngle, meshOffset);
        if (m_newProject != null)
        {
            // Removes the oldest entry at index 0 from both projects and decalLife so the two
            // lists stay aligned. The mesh is then refreshed without that projector before the new
            // one is appended.
            if (projects.Count > DEFAULT_MAX_DECALE_AMNOUNT)
            {
                DecalProjector d_del = projects[0];
                projects.RemoveAt(0);

                combineDecalLife.decalLife.RemoveAt(0);

                decaleMesh_Combine.RemoveProjector(d_del);
                s_Decals.UpdateDecalsMeshes(decaleMesh_Combine);
            }
            projects.Add(m_newProject);

            // Vertex span of this projector inside the combined mesh. For example, lower index 120
            // and upper index 155 give 155 - 120 + 1 = 36 vertices.
            DecalLifeData tData = new DecalLifeData(Color.white, m_newProject.DecalsMeshUpperVertexIndex - m_newProject.DecalsMeshLowerVertexIndex + 1, stayTime, fadeTime);
            combineDecalLife.decalLife.Add(tData);
        }

        return m_newProject;
	}


    public DecalProjector CreatDecale_Combine(RaycastHit hitInfo, int uvIndex, Vector3 decalScale, float cullingAngle, float meshOffset, float stayTime, float fadeTime)
    {
        return CreatDecale_Combine(hitInfo.point, hitInfo.normal, hitInfo.collider, uvIndex, decalScale, cullingAngle, meshOffset, stayTime, fadeTime);
    }
    public DecalProjector CreatDecale_Combine(RaycastHit hitInfo, int uvIndex, Vector3 decalScale, float stayTime, float fadeTime)
    {
        return CreatDecale_Combine(hitInfo, uvIndex, decalScale, DEFAULT_CULLINGANGLE, DEFAULT_MESH_OFFSET, stayTime, fadeTime);
    }
    /// <summary>
    /// Uses the public decalPrefab field, so it must be set before any combined overload is called.
    /// </summary>
    public DecalProjector CreatDecale_Combine(Vector3 hitPoint, Vector3 hitNormal, Collider hitCollider, int uvIndex, Vector3 decalScale, float cullingAngle, float meshOffset, float stayTime, float fadeTime)
    {
        return CreatDecale_Combine(decalPrefab, hitPoint, hitNormal, hitCollider, uvIndex, decalScale, cullingAngle, meshOffset, stayTime, fadeTime);
    }
	public DecalProjector CreatDecale_Combine (Vector3 hitPoint, Vector3 hitNormal, Collider hitCollider, int uvIndex, Vector3 decalScale, float stayTime, float fadeTime)
	{
		return CreatDecale_Combine (hitPoint, hitNormal, hitCollider, uvIndex, decalScale, DEFAULT_CULLINGANGLE, DEFAULT_MESH_OFFSET, stayTime, fadeTime);
	}

    /// <summary>
    /// Shared by both paths. It returns the added projector, or null when the collider is missing,
    /// the mesh or DS_Decals is null, no usable geometry is found, or an exception occurs.
    /// </summary>
    static DecalProjector CreatDecale(DS_Decals decale, DecalsMesh decalMesh, Vector3 hitPoint, Vector3 hitNormal, Collider hitCollider, int uvIndex, Vector3 decalScale, float cullingAngle, float meshOffset)
    {
        DecalProjector m_DecalProject = null;
        try
        {
            if (hitCollider == null)
            {
                Debug.LogError("collider not exist!");
                return null;
            }
            if (decalMesh == null)
            {
                Debug.LogError("decalMesh empty!");
                return null;
            }

            DS_Decals s_Decals = decale;
            Matrix4x4 s_ColliderTransform;
            DecalsMesh s_DecalsMesh = decalMesh;
            DecalsMeshCutter s_Cutter = null;

            if (s_Decals == null)
            {
                Debug.LogError("The 'decalsPrefab' does not contain a 'DS_Decals' instance!");
                return null;
            }

            s_Cutter = new DecalsMeshCutter();
            // World-to-local matrix of the DS_Decals object; the terrain branch combines it with
            // the terrain position.
            s_ColliderTransform = s_Decals.CachedTransform.worldToLocalMatrix;
            // The projector sits above the hit by the larger of scale x and z along the normal.
            // For example, scale (2, 1, 0.5) gives 2, so the position is hitPoint + 2 * normal.
            float mfloat = decalScale.x > decalScale.z ? decalScale.x : decalScale.z;
            Vector3 DecalPos = hitPoint + mfloat * hitNormal.normalized;
            // The rotation's up axis is the hit normal, with forward taken from GetAplombVector.
            Quaternion DecalQua = Quaternion.LookRotation(UnityUtility.UtilityFunction.GetAplombVector(hitNormal), hitNormal);
            // Applied on the right, this random yaw spins the decal about its own up axis, which
            // is the normal, so repeated decals differ in orientation.
            Quaternion RandomQua = Quaternion.Euler(0.0f, UnityEngine.Random.Range(0.0f, 360.0f), 0.0f);
            DecalQua *= RandomQua;

            // Terrain colliders go through the Terrain geometry; every other collider goes through
            // a mesh.
            TerrainCollider s_TerrainCollider = hitCollider as TerrainCollider;
            m_DecalProject = null;
            if (s_TerrainCollider != null)
            {
                Terrain s_Terrain = s_TerrainCollider.GetComponent<Terrain>();
                if (s_Terrain != null)
                {
                    m_DecalProject = new DecalProjector(DecalPos, DecalQua, decalScale, cullingAngle, meshOffset, uvIndex, uvIndex);

                    s_DecalsMesh.AddProjector(m_DecalProject);
                    // Moves terrain-local coordinates to world by the terrain position, then into
                    // the DS_Decals object's local space.
                    Matrix4x4 m_Matrix = Matrix4x4.TRS(s_Terrain.transform.position, Quaternion.identity, Vector3.one) * s_ColliderTransform;
                    s_DecalsMesh.Add(s_Terrain, m_Matrix);
                    // Both branches follow the same order: add the projector, add the target
                    // geometry, cut, offset the active projector's vertices, and then upload to
                    // DS_Decals.
                    s_Cutter.CutDecalsPlanes(s_DecalsMesh);
                    s_DecalsMesh.OffsetActiveProjectorVertices();
                    s_Decals.UpdateDecalsMeshes(s_DecalsMesh);
                }
                else
                {
                    Debug.Log("Terrain is null!");
                }

            }
            else
            {
                // Prefers the MeshCollider's sharedMesh over the MeshFilter's. If neither exists
                // or the mesh is null, no projector is added and null is returned.
                MeshCollider s_MeshCollider = hitCollider.GetComponent<MeshCollider>();
                MeshFilter s_MeshFilter = hitCollider.GetComponent<MeshFilter>();

                if (s_MeshCollider != null || s_MeshFilter != null)
                {

                    Mesh s_ColliderMesh = null;
                    if (s_MeshCollider != null)
                    {
                        s_ColliderMesh = s_MeshCollider.sharedMesh;
                    }
                    else if (s_MeshFilter != null)
                    {
                        s_ColliderMesh = s_MeshFilter.sharedMesh;
                    }
                    if (s_ColliderMesh != null)
                    {
                        m_DecalProject = new DecalProjector(DecalPos, DecalQua, decalScale, cullingAngle, meshOffset, uvIndex, uvIndex);

                        s_DecalsMesh.AddProjector(m_DecalProject);
                        // The target mesh is transformed with the transform of the collider's
                        // renderer.
                        Matrix4x4 s_WorldToLocal = hitCollider.renderer.transform.worldToLocalMatrix;
                        Matrix4x4 s_LocalToWorld = hitCollider.renderer.transform.localToWorldMatrix;
                        s_DecalsMesh.Add(s_ColliderMesh, s_WorldToLocal, s_LocalToWorld);
                        s_Cutter.CutDecalsPlanes(s_DecalsMesh);
                        s_DecalsMesh.OffsetActiveProjectorVertices();
                        s_Decals.UpdateDecalsMeshes(s_DecalsMesh);
                    }
                }
            }

            return m_DecalProject;
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            // A projector added before the exception is removed again, and the mesh is re-uploaded
            // so the shared DecalsMesh does not keep a half-built decal.
            if (m_DecalProject != null && decalMesh != null && decale != null)
            {
                decalMesh.RemoveProjector(m_DecalProject);
                decale.UpdateDecalsMeshes(decalMesh);
            }
            return null;
        }
    }
}
