/*
 * Moves an effect object along a smoothed iTween path and can then steer it every frame toward the
 * nearest enemy of its source role. Init converts the control points with iTween.GetPathPoint,
 * places the object on the first point and starts MoveTo. MoveTo tweens to one point per call and
 * is called again by the tween's oncomplete callback. When the points run out and end is true,
 * IsShootMove is switched on and Update takes over the steering.
 */
using UnityEngine;
using System.Collections.Generic;


public class FlyEffect : MonoBehaviour {
    Vector3[] pathNotes;
    int pathIndex = 0;
    Role SourceRole;
    Role TargetRole;

    bool IsShootMove = false;
    bool EndFllow = false;

    public static void Create(Vector3[] notes)
    {

    }

    public void Init(Vector3[] notes, Role source, Role target, bool fllowtarget, bool end)
    {
        IsShootMove = false;

        pathNotes = iTween.GetPathPoint(notes);

        transform.position = pathNotes[pathIndex];

        SourceRole = source;
        TargetRole = target;

        // fllowtarget can switch steering on right away, so Update may steer while the path tweens
        // are still running.
        IsShootMove = fllowtarget;
        EndFllow = end;

        MoveTo();
    }

    void MoveTo()
    {
        if (pathIndex >= pathNotes.Length)
        {
            if (EndFllow)
            {
                IsShootMove = true;
            }
            return;
        }

        iTween.MoveTo(this.gameObject, iTween.Hash("position", pathNotes[pathIndex],
            "time", 0.001f,
            "easetype", iTween.EaseType.easeInOutExpo,
            "looktarget", pathNotes[pathIndex],
            "oncomplete", "MoveTo"));
        
            
        // The index moves forward after the tween is queued, so each completion goes to the next
        // point; once it reaches Length the chain stops.
        pathIndex++;
    }

	void Update ()
    {
        if (IsShootMove)
        {
            List<Role> rolesNearest = SceneManager.RoleMan.GetNearestEnmitys(SourceRole, SourceRole.GetPos(),6);

            if (rolesNearest.Count != 0)
            {
                this.gameObject.transform.LookAt(rolesNearest[0].GetPos());
            }
            else
            {
                //导入任务阶段
                Vector3 target = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(SourceRole.GetPos(), 8, SourceRole, 0, 0);
                // With no enemy returned, the effect aims at a point from
                // GetRandomPosOnAngleRadius around the source (radius argument 8), lowered by 0.3.
                this.gameObject.transform.LookAt(new Vector3(target.x, target.y - 0.3f, target.z));
            }


            float speed = 40f;
            // 40 units per second scaled by GameTime.deltaTime, so the distance covered does not
            // depend on frame rate.
            speed *= GameTime.deltaTime;
            transform.Translate(Vector3.forward * speed);
        }
    }

    void DestroyEffect()
    {
        if (gameObject == null)
            return;

        Destroy(gameObject);
    }
}
