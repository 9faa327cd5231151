/*
 * Holds one screen input event as an action code plus flat per-pointer arrays, and reads values
 * back by pointer index. Positions are packed two floats per pointer and deltas three per pointer,
 * so pointer i maps to offsets 2i and 3i. Delta getters return 0 when no delta array was passed,
 * while position and id getters index their arrays directly.
 */
namespace bririlin.unity.surface {
  /// unity3d 移植版屏幕事件对象（简化）
  public class MotionEvent {
		public const int ACTION_DOWN              = 0;
		public const int ACTION_UP                = 1;
		public const int ACTION_MOVE              = 2;
		public const int ACTION_CANCEL            = 3;
		public const int ACTION_OUTSIDE           = 4;
		public const int ACTION_POINTER_DOWN      = 5;
		public const int ACTION_POINTER_UP        = 6;

    public const int ACTION_POINTER_1_DOWN    = ACTION_POINTER_DOWN;
		/// <summary>
		/// The second and third pointer variants add 256 per extra pointer to the base action, so
		/// pointer 3 down is 5 + 512 = 517.
		/// </summary>
		public const int ACTION_POINTER_2_DOWN    = ACTION_POINTER_DOWN + 256 * 1;
		public const int ACTION_POINTER_3_DOWN    = ACTION_POINTER_DOWN + 256 * 2;
		public const int ACTION_POINTER_1_UP      = ACTION_POINTER_UP;
		public const int ACTION_POINTER_2_UP      = ACTION_POINTER_UP   + 256 * 1;
		public const int ACTION_POINTER_3_UP      = ACTION_POINTER_UP   + 256 * 2;

    protected int   action;
    protected int[]   pointerIds;
    protected float[] pointerPos;
    protected float[] pointerDelta;
    protected bool isMousePointer;

    /// @param action 事件类型
    /// @param pointerIds   事件点ID列表
    /// @param pointerPos   事件点坐标列表 [x1,y1,x2,y2...]
    /// @param pointerDelta 事件点偏移变化 [dx1,dy1,dt1, dx2,dy2,dt2....]
    public MotionEvent (int action,
        int[] pointerIds, float[] pointerPos, float[] pointerDelta, bool isMousePointer = false) {
        this.action     = action;
        this.pointerIds = pointerIds;
        this.pointerPos   = pointerPos;
        this.pointerDelta = pointerDelta;
        this.isMousePointer = isMousePointer;
    }

    public int GetAction () {
        return action;
    }

    /// <summary>
    /// Reads pointer 0 only, the same value as GetX(0).
    /// </summary>
    public float GetX () {
        return pointerPos [0];
    }

    public float GetY () {
        return pointerPos [1];
    }

    public float GetDeltaX () {
        if (pointerDelta == null) {
            return 0;
        }
        return pointerDelta [0];
    }

    public float GetDeltaY () {
        if (pointerDelta == null) {
            return 0;
        }
        return pointerDelta [1];
    }

    public float GetDeltaTime () {
        if (pointerDelta == null) {
            return 0;
        }
        return pointerDelta [2];
    }

    public float GetX (int index) {
        // Pointer index 1 reads offset 2, and its y is at offset 3.
        return pointerPos [index * 2];
    }

    public float GetY (int index) {
        return pointerPos [index * 2 + 1];
    }

    public float GetDeltaX (int index) {
        if (pointerDelta == null) {
            return 0;
        }
        // For pointer 2, delta x sits at offset 6, delta y at 7 and time at 8.
        return pointerDelta [index * 3];
    }

    public float GetDeltaY (int index) {
        if (pointerDelta == null) {
            return 0;
        }
        return pointerDelta [index * 3 + 1];
    }

    public float GetDeltaTime (int index) {
        if (pointerDelta == null) {
            return 0;
        }
        return pointerDelta [index * 3 + 2];
    }

    public bool IsMousePointer () {
        return isMousePointer;
    }

    /// 获取触点数量
    public int GetPointerCount () {
        // The count comes from the id array alone, so indexed getters for indices below it need
        // the position and delta arrays to hold matching entries.
        return pointerIds.Length;
    }

    /// 获取触点ID （len = GetPointerCount()）
    public int GetPointerId (int index) {
        return pointerIds [index];
    }
  }
}
