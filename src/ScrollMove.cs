/*
 * Scrolls the main camera vertically with mouse or touch drags and keeps it moving with inertia
 * after release. Past dragMinY or dragMaxY it springs back through a DOTween sequence with id 998.
 * Rightward swipes are forwarded to BeltScroll.touchAccelerate as start, update and end calls.
 * deltaY is shared across three roles: it is the per-frame drag delta, then the decaying inertia
 * speed, then the overshoot distance in checkOutline. init relies on Awake having already set
 * mainCameraTr.
 */
using DG.Tweening;
using UnityEngine;

public class ScrollMove : MonoBehaviour {
  [HideInInspector]
  public float dragMinY;
  [HideInInspector]
  public float dragMaxY;

  public float dragOffsetY = 0.8f;
  private float accelerateOffsetX = 0.08f;
  public float dragXscale = 5f;
  public float maxAccelerateX = 5f;
  private int moveDir = 1;

  private Vector2 touchWorldPos;
  private Vector2 preTouchWorldPos;
  private bool accelerateX;

  private float curDragOffsetY;
  private float deltaY;
  private float deltaX;
  private bool isDrag;
  private bool autoMove;

  public float autoMoveSpeed = 10f;
  public float scaleSpeed = 0.5f;
  public float maxSpeed = 2f;

  private Sequence seqTween;

  private Camera mainCamera;
  public Camera otherCamera;
  [HideInInspector]
  public Transform mainCameraTr;

  void Awake () {
    mainCamera = Camera.main;
    mainCameraTr = mainCamera.transform;
  }
  public void init (float dragMinY, float dragMaxY, float curPosY) {
    this.dragMaxY = dragMaxY;
    this.dragMinY = dragMinY;

    // X and z are reset to 0; only y is the scroll position.
    mainCameraTr.position = new Vector3 (0, curPosY, 0);
    BeltScroll.getInst ().checkInCameraView (mainCameraTr.position.y);
  }

  void Update () {
    if (!GameMgr.getInst().canControl) return;

    if (Input.GetMouseButtonDown (0)) {
      if (seqTween != null) {
        Debug.Log(">>>>>>>>>>>>>>>>>kill");
        // Passing true completes the running spring-back, so its callback snaps the camera to the
        // edge before the new touch starts.
        DOTween.Kill(998, true);
        seqTween = null;
      }

      checkOutline ();

      touchWorldPos = preTouchWorldPos = otherCamera.ScreenToWorldPoint (Input.mousePosition);
      isDrag = false;
      curDragOffsetY = 0f;
      autoMove = false;

    }

    if (Input.GetMouseButton (0)) {

      touchWorldPos = otherCamera.ScreenToWorldPoint (Input.mousePosition);
      deltaY = touchWorldPos.y - preTouchWorldPos.y;
      

      deltaX = (touchWorldPos.x - preTouchWorldPos.x) * dragXscale;
      // Caps the swipe speed, keeping its direction. For example, 1.2 units right × 5 gives 6,
      // which is capped to maxAccelerateX 5.
      deltaX = Mathf.Abs(deltaX) > maxAccelerateX ? Mathf.Sign(deltaX) * maxAccelerateX : deltaX;

      curDragOffsetY += deltaY;
      // A drag begins only after the accumulated vertical movement passes dragOffsetY. For
      // example, three 0.3 steps give 0.6 and then 0.9, so the third step starts it. isDrag then
      // stays set until the next press.
      if (Mathf.Abs (curDragOffsetY) > dragOffsetY) {
        isDrag = true;
      };

      if (isDrag) {
        // The camera moves against the finger: a finger moving up 0.2 lowers the camera 0.2.
        mainCameraTr.position = new Vector2 (mainCameraTr.position.x, mainCameraTr.position.y - deltaY);        
        BeltScroll.getInst ().checkInCameraView (mainCameraTr.position.y);
        
        checkOutline (true);
      }

      preTouchWorldPos = touchWorldPos;


      // Only rightward swipes faster than accelerateOffsetX start acceleration. Once it is active,
      // a slower frame sends 0 rather than ending it.
      if (deltaX > accelerateOffsetX) {
        accelerateX = true;
        BeltScroll.getInst ().touchAccelerate (deltaX, new Vector2(0, mainCameraTr.position.y) + touchWorldPos);
      } else if (accelerateX) {
        BeltScroll.getInst().touchAccelerate(0, touchWorldPos);
      }

    } else if (Input.GetMouseButtonUp (0)) {

      if (accelerateX) {
        // The value -1 marks the end of the swipe, and dragNum counts only the swipes that
        // accelerated.
        BeltScroll.getInst().touchAccelerate(-1, touchWorldPos);
        GameMgr.getInst().dragNum++;
        accelerateX = false;
      }

      if (isDrag) {
        autoMove = true;

        // The last frame's delta sets the direction: a finger moving up gives -1, so the camera
        // keeps going down.
        moveDir = deltaY > 0 ? -1 : 1;

        // For example, a last delta of -0.5 with scaleSpeed 0.5 gives a speed of 0.25, and the
        // speed is capped at maxSpeed.
        deltaY = Mathf.Abs (deltaY) * scaleSpeed;
        if (deltaY > maxSpeed) {
          deltaY = maxSpeed;
        }
      }
    }


    if (autoMove) {
      if (deltaY > 0) {

        // The speed drops by autoMoveSpeed per second before each step. At 10 per second and 60
        // fps, 0.25 falls to about 0.083 after one frame.
        deltaY -= Time.deltaTime * autoMoveSpeed;
        
        mainCameraTr.position = new Vector2 (mainCameraTr.position.x, mainCameraTr.position.y + deltaY * moveDir);        
        BeltScroll.getInst ().checkInCameraView (mainCameraTr.position.y);

        checkOutline (true);
      } else {
        autoMove = false;
      }
    }


  }

  /// <summary>
  /// With tween, an overshoot first tweens |deltaY| further out, then eases back to the edge. Id
  /// 998 ties it to the Kill on touch-down.
  /// </summary>
  void checkOutline (bool tween = false) {

    // Without a tween, as on touch-down, an out-of-range camera is clamped at once.
    if (tween) {
      // Only the latest spring-back runs: one started on an earlier frame of the drag stops here.
      DOTween.Kill(998);
      if (mainCameraTr.position.y < dragMinY) {
        // Inertia stops so it does not fight the spring-back.
        autoMove = false;
        seqTween = DOTween.Sequence()
          .Append (
            mainCameraTr.DOMoveY (dragMinY - Mathf.Abs (deltaY), 0.45f))
          .SetEase (Ease.InSine)
          .Append (
            mainCameraTr.DOMoveY (dragMinY, 0.35f))
          .SetEase (Ease.OutSine)
          .AppendCallback (delegate {
            // The tweens move the transform without updating BeltScroll, so the end callback snaps
            // to the exact edge and refreshes the view.
            mainCameraTr.position = new Vector2 (mainCameraTr.position.x, dragMinY);
            BeltScroll.getInst ().checkInCameraView (mainCameraTr.position.y);
          });

        seqTween.SetId(998);
      } else if (mainCameraTr.position.y > dragMaxY) {
        seqTween = DOTween.Sequence()
          .Append (
            mainCameraTr.DOMoveY (dragMaxY + Mathf.Abs (deltaY), 0.45f))
          .SetEase(Ease.InSine)
          .Append (
            mainCameraTr.DOMoveY (dragMaxY, 0.35f))
          .SetEase(Ease.OutSine)
          .AppendCallback (delegate {
            mainCameraTr.position = new Vector2 (mainCameraTr.position.x, dragMaxY);
            BeltScroll.getInst ().checkInCameraView (mainCameraTr.position.y);
          });

        seqTween.SetId(998);
        autoMove = false;
      }
    } else {
      // The branches below also stop inertia, since the camera is already at the edge.
      if (mainCameraTr.position.y < dragMinY) {
        autoMove = false;
        mainCameraTr.position = new Vector2 (mainCameraTr.position.x, dragMinY);
      } else if (mainCameraTr.position.y > dragMaxY) {
        mainCameraTr.position = new Vector2 (mainCameraTr.position.x, dragMaxY);
        autoMove = false;
      }

    }
    
  }
}
