/*
 * Player-driven tank that reads ControlFreak2 input. LateUpdate turns a released touch, raycast to
 * a world point, or the editor A key into a fire request by storing aim offsets and setting a
 * flag. The next FixedUpdate moves the tank, aims the turret, fires and clears the flag. A triple
 * shell adds two shots 5 units either side. Fire requests are not consumed while paused.
 */
using UnityEngine;
using ControlFreak2;

public class MyTank : TankAbstracts {

    /// <summary>
    /// Cleared after firing in FixedUpdate, so one request gives one volley.
    /// </summary>
    bool mIsFire = false;
    float mFireV, mFireH;
    
    void FixedUpdate () 
    {
        if(!mIsPause)
        {
            // Zeroes the velocity each physics step, so the body keeps no momentum between steps.
            GetComponent<Rigidbody>().velocity = Vector3.zero;

            float v = CF2Input.GetAxis("Vertical");
            float h = CF2Input.GetAxis("Horizontal");
            Move(v, h);

            if (mIsFire)
            {
                // In the editor the aim comes from the movement axes, so v=1, h=0 fires along +z.
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                {
                    mFireV = v;
                    mFireH = h;
                }

                TurretMove(mFireV, mFireH);
                Fire();

                // Offsets of -5 and then +10 give shots at -5 and +5; the final -5 restores the
                // base direction.
                if (GetShellName().Equals("Shell_Triple_Player"))
                {
                    mTurretDirection -= 5;
                    Fire();
                    mTurretDirection += 10;
                    Fire();
                    mTurretDirection -= 5;
                }

                mIsFire = false;
            }
        }
    }

    void LateUpdate()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            if (Input.GetKeyUp(KeyCode.A))
            {
                mIsFire = true;
            }
        }

        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    // This return leaves the whole method, so any later touches in the same frame
                    // are skipped.
                    if( CF2Input.GetButtonUp("Fire1") || mIsPause)
                        return;

                    Vector2 pos = Input.GetTouch(i).position;
                    Ray ray = Camera.main.ScreenPointToRay(pos);
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit))
                    {
                        Vector3 markPos = new Vector3(hit.point.x, hit.point.y, hit.point.z);
                        mfireTargetPosition = markPos;

                        // The offset from tank to hit point becomes the aim: a hit at (4,0,10)
                        // with the tank at (1,0,2) gives v=8, h=3.
                        mFireV = markPos.z - transform.position.z;
                        mFireH = markPos.x - transform.position.x;
                        mIsFire = true;
                    }
                }
            }
        }
    }
}
