/*
 * Rocks the object along x and turns it about its local up axis, each by a triangle wave over
 * Time.time. The x offsets accumulate onto the position captured in Start. With Hz 1 and Dis 5, a
 * frame at t=0.5 moves x by -2.5.
 */
using UnityEngine;



public class CausticsWave : MonoBehaviour {

    public float Hz = 1f;

    public float Dis = 5f;

    public float Hz2 = 1f;

    public float Dis2 = 1f;

    private Vector3 newVec3p;    

    
    void Start () {
        
        newVec3p = transform.position;
    }
 
    void Update () {

        //x运动曲线
        if(Hz==0)
            newVec3p.x = newVec3p.x + 0;
        else
            newVec3p.x = newVec3p.x + (Mathf.PingPong(Time.time, 2f*Hz) - Hz)*Dis;

        //z自旋曲线
        if(Hz2==0){
            transform.Rotate(Vector3.up,0f);
        }
        else{
            transform.Rotate(Vector3.up, (Mathf.PingPong(Time.time, 2f*Hz2) - Hz2)*Dis2);
        }        

        // Y and z stay at their Start values, overriding any other movement each frame.
        transform.position = newVec3p;
    }
}
