/*
 * Turns start and end points into NavMesh waypoint lists and snaps points onto the NavMesh.
 * GetPath first casts a NavMesh ray. If the straight line is clear, it returns only the end point.
 * Otherwise it plans a path, falling back to the nearest walkable point within DISTANCE_AWAY of
 * the end, and drops the first corner. GetClosetTargetPoint uses the same 20-unit search and
 * returns the input unchanged when nothing is found.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pathfinding {

    /// <summary>
    /// Search radius in world units for both SamplePosition calls.
    /// </summary>
    public const float DISTANCE_AWAY = 20f;

    /// <summary>
    /// 获得寻路终点
    /// </summary>
    /// <returns>寻路终点</returns>
    /// <param name="startPoint">Start point.用于射线检测：startPoint/endPoint/agentRadius</param>
    /// <param name="endPoint">End point.用于射线检测：startPoint/endPoint/agentRadius</param>
    /// <param name="agentRaduis">Agent raduis.用于射线检测：startPoint/endPoint/agentRadius</param>
    public static List<Vector3> GetPath(Vector3 startPoint, Vector3 endPoint, float agentRaduis) 
    {
        // The int.MaxValue masks below allow every NavMesh area.
        NavMeshPath navMeshPath = new NavMeshPath();
        List<Vector3> resultList = new List<Vector3>();

        NavMeshHit hit;
        //射线检测，需要避障
        if (NavMesh.Raycast(startPoint, endPoint, out hit, int.MaxValue)) 
        {
            //寻路
            if (!NavMesh.CalculatePath(startPoint, endPoint, int.MaxValue, navMeshPath)) 
            {
                //获得周围20米范围内，离目标点最近的可行走区域
                if (NavMesh.SamplePosition(endPoint, out hit, DISTANCE_AWAY, int.MaxValue)) 
                {
                    //向该区域进行寻路
                    if (NavMesh.CalculatePath(startPoint, hit.position, int.MaxValue, navMeshPath))
                    {
                        resultList.AddRange(navMeshPath.corners);
                    }
                }
                else 
                {
                    // With no walkable point within 20 units of the end, the empty list tells the
                    // caller there is nothing to walk.
                    return resultList;
                }
            }
            else 
            {
                resultList.AddRange(navMeshPath.corners);
            }
            
        }
        else 
        {
            // A clear straight line needs no corners, so the end point alone is returned and
            // nothing is removed.
            resultList.Add(endPoint);
            return resultList;
        }

        if (resultList.Count > 0) 
        {
            // This drops the first corner, which is the path's start. Corners [start, A, end]
            // become [A, end]. The list stays empty if the fallback path failed.
            resultList.RemoveAt(0);
        }

   
        return resultList;
    }

    public static Vector3 GetClosetTargetPoint(Vector3 targetPoint) 
    {
        NavMeshHit hit;
        //获得周围20米范围内，离目标点最近的可行走区域
        if (NavMesh.SamplePosition(targetPoint, out hit, DISTANCE_AWAY, int.MaxValue))
        {
            return hit.position;
        }

        return targetPoint;    
    }

    public static List<Vector3> GetPath(Vector3 startPoint, Vector3 endPoint, float agentRaduis, int mask) 
    {
        return null;
    }
}
