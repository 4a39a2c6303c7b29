/*
 * Drives one pooled game piece whose integer level sets its size, texture, color and, in Cube
 * mode, mesh through BattleManager lookups. A piece switches between a held kinematic trigger
 * state and a free physics state. When two pieces of equal level touch, the faster one by
 * |vx|+|vy| claims both through the isCollision flags, tweens onto the other, recycles it and
 * upgrades itself. Smoke balls fly into a piece of another level and upgrade it, and shuffle balls
 * push every listed cube with explosion force before returning to the pool.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Cube : MonoBehaviour
{
    //public
    public int levelNum = 0;
    /// <summary>
    /// Fetched in Awake; its x and y velocity decide which of two touching pieces leads a merge.
    /// </summary>
    public Rigidbody rbody;
    /// <summary>
    /// Set by OnTriggerStay while overlapping a piece of another level, and cleared again in the
    /// next LateUpdate.
    /// </summary>
    public bool isTrigger = false;
    public bool isShuffleBall = false;
    public bool isSmokeBall = false;
    /// <summary>
    /// Marks a piece that already played a crash this frame; it is set on both pieces of a pair so
    /// only one sound plays.
    /// </summary>
    public bool isSound=false;
    /// <summary>
    /// Mirrors the state last set by OpenRigidbody or CloseRigidbody.
    /// </summary>
    public bool isOpenRigidbody = false;

    //private       
    private Collider boxCollider;
    /// <summary>
    /// Renderer.material gives a per-renderer copy, so the level texture set on it changes this
    /// piece alone.
    /// </summary>
    private Material material;
    /// <summary>
    /// Second material, tinted with the level color; assigned only when the renderer has more than
    /// one material.
    /// </summary>
    private Material material2;
    /// <summary>
    /// Partner piece of the current merge or smoke absorption, read again when the tween completes.
    /// </summary>
    private Cube targetCube;
    /// <summary>
    /// Running birth-scale tween, killed before a new one starts or a size is snapped so it cannot
    /// overwrite the scale.
    /// </summary>
    private Sequence sequence;
    public MeshFilter mesh;
    /// <summary>
    /// Mesh saved when level 11 swaps in its own mesh, then restored and cleared by the next call
    /// at another level.
    /// </summary>
    private Mesh oldMest;
    /// <summary>
    /// Claim flag set on both pieces once a merge or absorption starts, so neither is matched again
    /// until Upgrade, Init or a ball setup clears it.
    /// </summary>
    private bool isCollision=false;

    /// <summary>
    /// Last distance from the map origin, measured by BoundaryDetection.
    /// </summary>
    private float dic;
    /// <summary>
    /// Caches components from this object or its children; the first child MeshRenderer supplies
    /// both materials.
    /// </summary>
    private void Awake()
    {
        rbody = GetComponent<Rigidbody>();
        boxCollider = GetComponentInChildren<Collider>();
        material = GetComponentInChildren<MeshRenderer>().material;
        if(GetComponentInChildren<MeshRenderer>().materials.Length>1)
        {
            material2 = GetComponentInChildren<MeshRenderer>().materials[1];
        }
    }

    /// <summary>
    /// Flags set during the physics step live until the end of the frame, so Update code in that
    /// frame can still read them.
    /// </summary>
    private void LateUpdate()
    {
        if(isTrigger)
        {
            isTrigger = false;
        }

        if (isSound)
        {
            isSound=false;
        }
    }

    /// <summary>
    /// Free state: solid collider, gravity and dynamic physics; a shuffle ball also schedules its
    /// own Recycle one second later, which Recycle cancels if it runs first.
    /// </summary>
    public void OpenRigidbody()
    {
        isOpenRigidbody=true;
        boxCollider.isTrigger = false;
        rbody.useGravity = true;
        rbody.isKinematic = false;

        if (isShuffleBall)
        {
            Invoke("Recycle",1f);
        }
    }

    /// <summary>
    /// Held state: trigger collider and kinematic body, so tweens move the piece without physics
    /// pushing back.
    /// </summary>
    public void CloseRigidbody()
    {
        isOpenRigidbody=false;
        boxCollider.isTrigger = true;
        rbody.useGravity = false;
        rbody.isKinematic = true;
    }

    /// <summary>
    /// Snaps scale to 1 and replays the birth pop, 1.5 to 0.8 to 1.2 to 1, then clears the
    /// rotation.
    /// </summary>
    public void SetSmokeBall()
    {
        isSmokeBall = true;
        isCollision = false;
        transform.localScale = new Vector3(1f, 1f, 1f);
        float size = transform.localScale.x;
        BornAnim(size);

        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Same reset as a smoke ball, except that the rotation is kept.
    /// </summary>
    public void SetShuffleBall()
    {
        isShuffleBall = true;
        isCollision = false;
        transform.localScale=new Vector3(1f,1f,1f);
        float size=transform.localScale.x;
        BornAnim(size);
    }

    /// <summary>
    /// Resets a pooled piece for reuse: held state, no rotation and a 0.1 scale, so the birth pop
    /// grows from small, or the piece jumps to full size when isAnim is false.
    /// </summary>
    public void Init(int level,string name="",bool isAnim=true)
    {
        isCollision = false;
        CloseRigidbody();
        transform.localRotation = Quaternion.identity;
        transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        SetLevel(level,isAnim);
        // Runs after SetLevel, so a named ball mesh replaces any mesh SetLevel chose; an empty
        // name keeps the current one.
        if(name!="")
        {
            SetMest(name);
        }
    }

    public void SetMest(string name)
    {
        // Loads the mesh by name from the Resources folder Cube/Ball.
        mesh.mesh = Resources.Load<Mesh>("Cube/Ball/"+name);
    }

    /// <summary>
    /// Level 11 swaps in a dedicated mesh and keeps the previous one; any other level puts the
    /// saved mesh back once.
    /// </summary>
    public void SetMest()
    {
        if (levelNum == 11)
        {
            oldMest = mesh.mesh;
            mesh.mesh = Resources.Load<Mesh>("Cube/cube_yj2048");
        }
        else
        {
            if(oldMest!=null)
            {
                mesh.mesh = oldMest;
                oldMest = null;
            }
        }
    }

    public void SetLevel(int level,bool isAnim=true)
    {
        levelNum = level;
        // Size, texture and color all come from BattleManager tables keyed by level; the mesh swap
        // applies only in Cube mode.
        SetSize(MonoSingleton<BattleManager>.Instance.GetSize(levelNum),isAnim);
        SetTexture(level);
        SetColour(level);
        if (MonoSingleton<BattleManager>.Instance.gameType == GameType.Cube)
        {
            SetMest();
        }
    }

    public void SetSize( float size,bool isAnim=true)
    {
        if (isAnim)
        {
            BornAnim(size);
        }
        else
        {
            // Kills a running pop so it cannot scale the piece away from the snapped size.
            if(sequence!=null)
            {
                sequence.Kill();
            }
            transform.localScale= new Vector3(size, size, size);
        }
    }

    /// <summary>
    /// Both game types take the same 0.2 second tween of the second material toward the level
    /// color.
    /// </summary>
    public void SetColour(int level)
    {
        if(MonoSingleton<BattleManager>.Instance.gameType==GameType.Cube)
        {
            material2.DOColor(MonoSingleton<BattleManager>.Instance.GetColor(level), 0.2f);
        }
        else
        {
            material2.DOColor(MonoSingleton<BattleManager>.Instance.GetColor(level), 0.2f);
        }
    }

    public void SetTexture(int level)
    {
        material.mainTexture = MonoSingleton<BattleManager>.Instance.GetTexture(level);
    }

    private void OnCollisionEnter(Collision collision)
    {
        JudgeCollision(collision);
        // The merge check runs first; a crash with anything tagged Changjing always sounds, while
        // a cube pair sounds once, the first piece marking both.
        if(collision.gameObject.tag=="Changjing")
        {
              MonoSingleton<BattleManager>.Instance.PlaySoundEffect(SoundType.Crash);
        }
        else if(collision.gameObject.tag=="Cube" && !isSound)
        {
            MonoSingleton<BattleManager>.Instance.PlaySoundEffect(SoundType.Crash);
            isSound = true;

            var cube = collision.transform.GetComponent<Cube>();
            if (cube != null)
            {
                cube.isSound = true;
            }
        }
    }

    /// <summary>
    /// Keeps checking each physics step while touching, so pieces that rest together merge once
    /// they become eligible, for example after one of them upgrades.
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        JudgeCollision(collision);
    }

    public void JudgeCollision(Collision collision)
    {
        if (collision.gameObject.tag == "Cube")
        {
            Cube cube = collision.transform.GetComponent<Cube>();
            // If either piece is already claimed the check ends, so a pair is handled by only one
            // of its two callbacks.
            if (cube != null && !isCollision && !cube.isCollision)
            {
                if (cube.levelNum == levelNum && !cube.isShuffleBall && !cube.isSmokeBall)
                {
                    // Speed ignores z. Example: this piece moving at (2, -3) scores 5 and the
                    // other at (0, -1) scores 1, so this one leads; with equal scores the first
                    // callback to run leads.
                    float speed1 = Mathf.Abs(rbody.velocity.x) + Mathf.Abs(rbody.velocity.y);
                    float speed2 = Mathf.Abs(cube.rbody.velocity.x) + Mathf.Abs(cube.rbody.velocity.y);

                    if (speed1 >= speed2)
                    {
                        isCollision = true;
                        targetCube = cube;
                        targetCube.isCollision = true;
                        targetCube.CloseRigidbody();
                        CloseRigidbody();
                        Merge();
                    }
                }
                else
                {
                    // Reached when levels differ or the other piece is a special ball: a smoke
                    // ball absorbs a plain piece, and a shuffle ball bursts.
                    if (isSmokeBall && !cube.isShuffleBall && !cube.isSmokeBall)
                    {
                        isCollision = true;
                        targetCube = cube;
                        targetCube.isCollision = true;
                        Unlock(targetCube.transform);
                    }
                    else if (isShuffleBall)
                    {
                        isCollision = true;
                        List<Cube> mCubeList = CubeManager.Instance.GetCubeList();
                        for (int i = 0; i < mCubeList.Count; i++)
                        {
                            if(MonoSingleton<BattleManager>.Instance.gameType==GameType.Cube)
                            {
                                // Cube mode pushes with 1000 within 2 units; the other mode pushes
                                // with 5000 within 3 units.
                                mCubeList[i].rbody.AddExplosionForce(1000f, transform.position, 2f);
                            }
                            else
                            {
                                mCubeList[i].rbody.AddExplosionForce(5000f, transform.position, 3f);
                            }

                        }
                        // Recycle also cancels any pending Recycle that OpenRigidbody scheduled
                        // for this ball.
                        Recycle();
                    }
                 }                             
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Cube")
        {
            Cube cube = other.gameObject.GetComponent<Cube>();
            if (cube != null )
            {
                // Only a piece of another level sets the flag; an overlap at equal level leaves it
                // untouched.
                if (cube.levelNum != levelNum)
                {
                    isTrigger = true;
                }
               
            }
        }
    }

    /// <summary>
    /// Moves, scales and spins 720 degrees onto the target over 0.5 seconds; the target's scale is
    /// read at call time.
    /// </summary>
    public void Unlock(Transform target)
    {
        CloseRigidbody();
        if (!isSmokeBall)
        {
            transform.DOMove(target.transform.position, 0.5f).OnComplete(Recycle);
        }
        else
        {
            // A smoke ball upgrades its target on arrival before returning itself to the pool.
            transform.DOMove(target.transform.position, 0.5f).OnComplete(() =>
            {
                targetCube.Upgrade();
                Recycle();
            });
        }
        transform.DOScale(new Vector3(target.localScale.x, target.localScale.y, target.localScale.z), 0.5f);
        transform.DOBlendableRotateBy(new Vector3(0f, 720f, 0f), 0.5f, RotateMode.WorldAxisAdd);
    }

    private void Merge()
    {      
        // Arrive runs when the 0.2 second move ends; in Cube mode the 1.2 times growth and the 0.5
        // second spin run alongside and may still be going.
        transform.DOMove(targetCube.transform.position, 0.2f).OnComplete(Arrive);
        if (MonoSingleton<BattleManager>.Instance.gameType == GameType.Cube)
        {
            transform.DOScale(new Vector3(transform.localScale.x * 1.2f, transform.localScale.x * 1.2f, transform.localScale.x * 1.2f), 0.2f);
            transform.DOBlendableRotateBy(new Vector3(0f, 360f, 0f), 0.5f, RotateMode.WorldAxisAdd);
        }
    }

    /// <summary>
    /// Frees the merged piece, recycles the absorbed partner and raises this piece one level.
    /// </summary>
    private void Arrive()
    {
        OpenRigidbody();
        if (MonoSingleton<BattleManager>.Instance.gameType != GameType.Cube)
        {
            // Non-Cube mode kicks the piece up from a point just below it and plays a wobble of
            // -240, +100, -60 and +20 degrees, a net half turn over 0.5 seconds.
            rbody.AddExplosionForce(500f, transform.position + new Vector3(0f, -transform.localScale.y, 0f), 10f);
            DOTween.Sequence()
                .Append(transform.DOBlendableRotateBy(new Vector3(0f, -240, 0f), 0.15f, RotateMode.WorldAxisAdd))
                .Append(transform.DOBlendableRotateBy(new Vector3(0f, 100f, 0f), 0.15f, RotateMode.WorldAxisAdd))
                .Append(transform.DOBlendableRotateBy(new Vector3(0f, -60, 0f), 0.1f, RotateMode.WorldAxisAdd))
                .Append(transform.DOBlendableRotateBy(new Vector3(0f, 20f, 0f), 0.1f, RotateMode.WorldAxisAdd))
                ;
        }
        targetCube.Recycle();
        MonoSingleton<BattleManager>.Instance.Vibrate();
        Upgrade();
    }

    public void Upgrade()
    {
        MonoSingleton<BattleManager>.Instance.PlaySoundEffect(SoundType.Guse);
        // The burst grows with level, so level 3 gives scale 1.3, and its second child is tinted
        // with the next level's color.
        GameObject exp= MonoSingleton<ObjectPool>.Instance.Spawn("Explode", "");
        exp.transform.position = transform.position;
        exp.transform.localScale = new Vector3(1f + 0.1f * levelNum, 1f + 0.1f * levelNum, 1f + 0.1f * levelNum);
        exp.transform.GetChild(1).GetComponent<SpriteRenderer>().color = MonoSingleton<BattleManager>.Instance.GetColor(levelNum + 1);
        // Score uses the level before the increment; clearing isCollision lets the merged piece
        // merge again.
        GameData.Instance.AddScore(levelNum);
        isCollision = false;
        levelNum += 1;

        SetLevel(levelNum);

        MonoSingleton<BattleManager>.Instance.IsMaxLevel(levelNum);

        // Example: with ModelInfo.Level 4 the piece is handed to BattleManager.Unlock once it
        // reaches level 11.
        if (levelNum >= GameData.Instance.ModelInfo.Level+7)
        {
            MonoSingleton<BattleManager>.Instance.Unlock(this);
        }
    }

    public void Recycle()
    {
        // A shuffle ball recycled early drops its pending Recycle, which would else take it back
        // from the pool after it is handed out again.
        CancelInvoke("Recycle");
        CloseRigidbody();
        // Only plain pieces are removed from the CubeManager list; special balls go straight back
        // to the pool.
        if (!isShuffleBall&&!isSmokeBall)
        {
            CubeManager.Instance.RemoveCube(this);
        }
        MonoSingleton<ObjectPool>.Instance.Unspawn(this.gameObject);
    }

    public void BoundaryDetection()
    {
        // A piece farther than 10 units from map1's origin is put back there with its velocity
        // zeroed.
        dic = Vector3.Distance(transform.position, MonoSingleton<BattleManager>.Instance.map1.origin.position);
        if (rbody!=null && dic > 10f)
        {
            transform.position = MonoSingleton<BattleManager>.Instance.map1.origin.position;
            rbody.velocity = new Vector3(0f, 0f, 0f);
        }
    }

    public void BornAnim(float size)
    {
        if(sequence!=null)
        {
            sequence.Kill();
        }
        // The pop lasts 0.5 seconds; size 2 scales to 3, then 1.6, then 2.4, and settles at 2.
        sequence = DOTween.Sequence()
           .Append(transform.DOScale(new Vector3(size * 1.5f, size * 1.5f, size * 1.5f), 0.15f))
           .Append(transform.DOScale(new Vector3(size * 0.8f, size * 0.8f, size * 0.8f), 0.15f))
           .Append(transform.DOScale(new Vector3(size * 1.2f, size * 1.2f, size * 1.2f), 0.1f))
           .Append(transform.DOScale(new Vector3(size * 1f, size * 1f, size * 1f), 0.1f))
           ;
    }
}
