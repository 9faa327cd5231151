/*
 * Turns raw touch and mouse motion events into per-component touch events such as point in/out,
 * down/up, tap, drag, grid or cell drag, and pinch. Incoming motion is recorded by
 * OnReceiveTouchEvent into start_ and last_, or queued in delay_ while a frame is being processed.
 * Each frame the code expects DoBegin, then DoEvent for components, then DoEnd, since taskBuffer_
 * is created only in DoBegin. DoEnd merges the collected events with out, cancel and stay events,
 * stamps position and speed on them, and dispatches them in order through OnTouchEvent. Touch
 * points, components and events are pooled and reused across frames.
 */
using System.Linq;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.lang;
using java.util;

namespace bririlin.unity.surface
{

	public abstract class SurfaceBase {
		/// <summary>
		/// Pool of components reused by AddTouchComponent; an entry is free for reuse only when its
		/// isLock is false.
		/// </summary>
		private Vector<TouchComponent> componentBuffer_;
		/// <summary>
		/// Components registered for the current round, sorted by GetPriority in DoBegin so lookups
		/// and hit order follow priority.
		/// </summary>
		private Vector<TouchComponent> components_;
		/// <summary>
		/// Points for components where the current press began; entries are dropped in DoEnd once
		/// the component is no longer held.
		/// </summary>
		protected Vector<TouchPoint> startTouchList_;
		/// <summary>
		/// Points for components currently held, rebuilt in DoEnd from the events that were
		/// positive this frame.
		/// </summary>
		protected Vector<TouchPoint> lastTouchList_;
		/// <summary>
		/// Pool of TouchPoint objects; CreateTouchPoint reuses one only when neither touch list
		/// refers to it.
		/// </summary>
		protected Vector<TouchPoint> touchListBuffer_;
		/// <summary>
		/// Id of the component that last received a POINT_DOWN, or -1; FLAG_ONE_TOUCH components
		/// ignore non-down actions while another id holds it.
		/// </summary>
		private int touchDownComponentId_;
		/// <summary>
		/// Set when no input is held, so touchDownComponentId_ is reset one DoEnd later rather than
		/// at once.
		/// </summary>
		private bool delayEraseTouchDownComponentId_;

		/// <summary>
		/// True after DoEnd when the last recorded action was a down or a move.
		/// </summary>
		private bool touch_;
		
		/// <summary>
		/// Events of the current frame; drained from the front during dispatch, so the
		/// GetTouchEvent helpers called inside OnTouchEvent see only events not yet dispatched.
		/// </summary>
		private Vector<TouchEvent> touchEvents_;
		
		/// <summary>
		/// Events collected by DoEvent between DoBegin and DoEnd.
		/// </summary>
		private Vector<TouchEvent> taskBuffer_;
		/// <summary>
		/// Two event pools: index 1 serves PINCH and PINCH_START, index 0 every other type;
		/// touchEventBufferNum_ counts how many of each are handed out this frame.
		/// </summary>
		private Vector<TouchEvent>[] touchEventBuffer_;
		private int[] touchEventBufferNum_;
		
		/// <summary>
		/// First motion record since the last DoEnd, used as the press origin for hit and drag
		/// tests.
		/// </summary>
		private MotionEventRecord start_;
		/// <summary>
		/// Latest motion record since the last DoEnd; empty (action -1) when no input arrived.
		/// </summary>
		private MotionEventRecord last_;
		/// <summary>
		/// Previous frame's last_, used for position and speed when no new input arrived.
		/// </summary>
		private MotionEventRecord last2_;
		
		/// <summary>
		/// Records that arrived while lock_ was set; replayed in order at the end of DoEnd, with
		/// delayNum_ counting the used slots.
		/// </summary>
		private MotionEventRecord[] delay_;
		private int delayNum_;
		
		/// <summary>
		/// Set from DoBegin until near the end of DoEnd; while set, incoming records are queued
		/// instead of changing start_ and last_.
		/// </summary>
		private bool lock_;

		private bool multiTouchEnable_;
		
		/// <summary>
		/// One row per pointer id 0 and 1, holding x, y and the pointer id, or -1 in the third slot
		/// when that pointer is absent.
		/// </summary>
		private int[][] pinchPointer_ = {
			new int[] { 0, 0, -1 },
			new int[] { 0, 0, -1 }
		};
		/// <summary>
		/// Accumulated change in the distance between the two pointers, consumed and zeroed by the
		/// first component that receives a pinch.
		/// </summary>
		private int pinchDistance_;
		/// <summary>
		/// Both pointer positions at the moment a second pointer appeared.
		/// </summary>
		private int[][] pinchStartPoint_ = JTool.MakeArray<int[][]>(2, 2);
		private bool pinchStart_ = false;

		/// <summary>
		/// Surface origin in screen units; subtracted from raw positions before dividing by the
		/// scale.
		/// </summary>
		private int x_;
		private int y_;
		private int width_;
		private int height_;
		
		protected SurfaceBase() {
			componentBuffer_ = new Vector<TouchComponent>();
			components_ = new Vector<TouchComponent>();

			start_ = new MotionEventRecord();
			last_ = new MotionEventRecord();
			last2_ = new MotionEventRecord();
			
			startTouchList_ = new Vector<TouchPoint>();
			lastTouchList_ = new Vector<TouchPoint>();
			touchListBuffer_ = new Vector<TouchPoint>();
			
			touchEvents_ = new Vector<TouchEvent>();
			
			// Pinch tracking in OnReceiveTouchEvent and DoEvent runs only when this is true.
			multiTouchEnable_ = UnityEngine.Input.multiTouchEnabled;
			
			scaleRatio_ = 100;
			
			delay_ = new MotionEventRecord[0];
			delayNum_ = 0;
			
			lock_ = false;
			touchEventBuffer_ = new Vector<TouchEvent>[] {
				new Vector<TouchEvent>(),
				new Vector<TouchEvent>()
			};
			touchEventBufferNum_ = new int[2];

			touchDownComponentId_ = -1;
			
			// Base vertical touch offset, scaled by screen dpi and resolution in GetTouchOffset.
			touchOffset_ = -18;
		}

		/// <summary>
		/// Registration is allowed when the flag is set, or when a current Graphics exists that is
		/// not a GUI one.
		/// </summary>
		public bool registTouch {
			get {
				if (registTouch_) {
					return true;
				}
				else if (Graphics.current_ != null && !Graphics.current_.IsGUI()) {
					return true;
				}
				return false;
			}
			set {
				registTouch_ = value;
			}
		}
		/// <summary>
		/// Takes a free pooled component, or allocates and pools a new one, fills its fields, locks
		/// it and registers it; returns null when registration is off.
		/// </summary>
		public TouchComponent AddTouchComponent(int id, int x, int y, int width, int height, int value, TouchOption option) {
			Graphics g = Graphics.GetCurrent();
			if (!registTouch) {
				return null;
			}
			
			TouchComponent component = null;

			// Takes the first unlocked component and resets it with Init before the fields are
			// overwritten.
			for (int i = 0; i < componentBuffer_.Size(); i++) {
				if (componentBuffer_.ElementAt(i).isLock) {
					continue;
				}
				component = componentBuffer_.ElementAt(i);
				component.Init();
				break;
			}

			if (component == null) {
				component = new TouchComponent();
				componentBuffer_.Add(component);
			}
			
			component.surface_ = this;
			component.id = id;
			component.x = x;
			component.y = y;
			component.width = width;
			component.height = height;
			component.value = value;
			component.option = option;
			component.isLock = true;
			
			AddTouchComponent(component);
	
			return component;
		}
		
		
		/// <summary>
		/// Adds only when CanRegistComponent allows it, but returns the component either way unless
		/// registration is off.
		/// </summary>
		public TouchComponent AddTouchComponent(TouchComponent component) {
			if (!registTouch) {
				return null;
			}
			
			if (CanRegistComponent()) {
				components_.Add(component);
			}
	
			return component;
		}
	
		/// <summary>
		/// Matches by GetKey, so two components with the same id and value count as the same.
		/// </summary>
		public bool ExistTouchComponent(TouchComponent component) {
			foreach (TouchComponent c in components_) {
				if (c.GetKey() == component.GetKey()) {
					return true;
				}
			}
			return false;
		}

		public void ClearTouchComponent() {
			components_.RemoveAllElements();
		}
		
		
		/// <summary>
		/// Reuses the first pooled point that no touch list refers to, so live points are never
		/// overwritten.
		/// </summary>
		internal TouchPoint CreateTouchPoint(long key, float x, float y, TouchComponent component) {
			TouchPoint target = null;
			
			for (int i = 0; i < touchListBuffer_.Size(); i++) {
				TouchPoint tmp = touchListBuffer_.ElementAt(i);
				if (startTouchList_.Contains(tmp) || lastTouchList_.Contains(tmp)) {
					continue;
				}
				target = tmp;
				break;
			}
			
			if (target == null) {
				target = new TouchPoint();
				touchListBuffer_.Add(target);
			}
			
			target.Init(key, x, y, component);
			
			return target;
		}
		
		
		/// <summary>
		/// Starts a frame: blocks incoming records, resets both event pools, cancels held points
		/// whose component is gone, sorts components and clears taskBuffer_.
		/// </summary>
		internal virtual void DoBegin() {
			lock_ = true;
			
			// scaleRatio_ is a percentage, so 150 gives a scale of 1.5 and a raw x of 160 with x_
			// 10 maps to local 100.
			double scale = scaleRatio_ / 100f;
			
			touchEvents_.RemoveAllElements();
			
			for (int i = 0; i < touchEventBufferNum_.Length; i++) {
				touchEventBufferNum_[i] = 0;
			}
				
			// Walks both lists backwards so RemoveElementAt does not skip entries; each point
			// without a registered component of the same key gets a DRAG_CANCEL and is removed.
			for (int n = 0; n < 2; n++) {
				Vector<TouchPoint> tps = (n == 0)? startTouchList_: lastTouchList_;
				for (int i = tps.Size() - 1; i >= 0; i--) {
					bool del = true;
					for (int j = 0; j < components_.Size(); j++) {
						if (tps.ElementAt(i).key == components_.ElementAt(j).GetKey()) {
							del = false;
							break;
						}
					}
					if (!del) {
						continue;
					}
					touchEvents_.Add(CreateTouchEvent(TouchEvent.TYPE_DRAG_CANCEL, tps.ElementAt(i).component));
					tps.RemoveElementAt(i);
				}
			}
			
			// Bubble sort into ascending GetPriority; equal priorities keep their registration
			// order.
			for (int i = 0; i < components_.Size() - 1; i++) {
				for (int j = components_.Size() - 1; j > i; j--) {
					TouchComponent c1 = components_.ElementAt(j - 1); 
					TouchComponent c2 = components_.ElementAt(j); 
					if (c1.GetPriority() > c2.GetPriority()) {
						components_.SetElementAt(c1, j);
						components_.SetElementAt(c2, j - 1);
					}
				}
			}
			
			// Stores the latest position in local units for callers, only when input arrived this
			// frame.
			if (!last_.IsEmpty()) {
				lastTouchX = (int)((last_.x - x_) / scale);
				lastTouchY = (int)((last_.y - y_) / scale);
			}
			
			if (taskBuffer_ == null) {
				taskBuffer_ = new Vector<TouchEvent>();
			}

			taskBuffer_.RemoveAllElements();
		}
		
		/// <summary>
		/// Ends a frame: adds out/cancel events for released components, rebuilds the touch lists,
		/// adds stay events, stamps position and speed, dispatches, then unlocks and replays queued
		/// records.
		/// </summary>
		public virtual void DoEnd() {
			double scale = scaleRatio_ / 100f;
			
			int startSize = touchEvents_.Size();
			
			if (!last_.IsEmpty()) {
				int x = (int)((last_.x - x_) / scale);
				int y = (int)((last_.y - y_) / scale);
				
				// For each held point, the last event in taskBuffer_ with its key decides:
				// positive means still held, otherwise out events go right after it; with no such
				// event they go at the end.
				for (int i = lastTouchList_.Size() - 1; i >= 0; i--) {
					TouchPoint tp = lastTouchList_.ElementAt(i);
					
					// Default insert position is the end of taskBuffer_; -1 marks the point as
					// still held.
					int n = taskBuffer_.Size();
					
					for (int j = 0; j < taskBuffer_.Size(); j++) {
						TouchEvent evt = taskBuffer_.ElementAt(j);
						if (evt.component.GetKey() != tp.key) {
							continue;
						}
						if (evt.IsPositive()) {
							n = -1;
						}
						else {
							n = j + 1;
						}
					}
					
					// The component is looked up by id and value; a point whose component is not
					// registered is skipped.
					if (n != -1) {
						TouchComponent c = GetComponent(tp.id, tp.value);
						if (c == null) {
							continue;
						}
						taskBuffer_.InsertElementAt(CreateTouchEvent(TouchEvent.TYPE_POINT_OUT, c), n);
						if (CheckTouchKey(startTouchList_, c.GetKey())) {
							taskBuffer_.InsertElementAt(CreateTouchEvent(TouchEvent.TYPE_CANCEL, c), n + 1);
						}
					}
				}
				
				// Every component with at least one positive event this frame becomes held again,
				// at the current position.
				lastTouchList_.RemoveAllElements();

				for (int i = 0; i < components_.Size(); i++) {
				    TouchComponent c = components_.ElementAt(i);
				    bool posi = false;
					for (int j = taskBuffer_.Size() - 1; j >= 0; j--) {
						TouchEvent evt = taskBuffer_.ElementAt(j);
						if (evt.component == c && evt.IsPositive()) {
							posi = true;
							break;
						}
					}
				    if (posi) {
						lastTouchList_.Add(CreateTouchPoint(c.GetKey(), x, y, c));
				    }
				}
				
				// A start point survives only while a held point with the same key exists.
				for (int i = startTouchList_.Size() - 1; i >= 0; i--) {
					TouchPoint tpStart = startTouchList_.ElementAt(i);
				
					bool del = true;
					
					for (int j = 0; j < lastTouchList_.Size(); j++) {
						TouchPoint tpLast = lastTouchList_.ElementAt(j);
						if (tpStart.key == tpLast.key) {
							del = false;
							break;
						}
					}
				
					if (del) {
						startTouchList_.RemoveElementAt(i);
					}
				}
				
				pinchStart_ = false;
				
				for (int i = 0; i < taskBuffer_.Size(); i++) {
					touchEvents_.Add(taskBuffer_.ElementAt(i));
				}
				
				// Any action other than down or move ends the gesture and clears both lists.
				touch_ = last_.action == (int)MotionEvent.ACTION_DOWN || last_.action == (int)MotionEvent.ACTION_MOVE;
				
				if (!touch_) {
					lastTouchList_.RemoveAllElements();
					startTouchList_.RemoveAllElements();
				}
			}
			
			// Each still-held point gets a POINT_STAY, inserted right after the first positive
			// event added this frame or at the end; this runs even when no input arrived, so held
			// components get one every frame.
			for (int i = 0; i < lastTouchList_.Size(); i++) {
				TouchPoint tp = lastTouchList_.ElementAt(i);
				
				int n = -1;
				for (int j = startSize; j < touchEvents_.Size(); j++) {
					TouchEvent evt = touchEvents_.ElementAt(j);
					if (!evt.IsPositive()) {
						continue;
					}
					n = j + 1;
					break;
				}
				if (n == -1) {
					n = touchEvents_.Size();
				}
				
				touchEvents_.InsertElementAt(CreateTouchEvent(TouchEvent.TYPE_POINT_STAY, tp.component), n);
			}
			
			// Without new input the previous frame's record supplies position and speed.
			MotionEventRecord l = last_.IsEmpty()? last2_: last_;
			if (!l.IsEmpty()) {
				int x = (int)((l.x - x_) / scale);
				int y = (int)((l.y - y_) / scale);
				float deltaX = 0;
				float deltaY = 0;
				// Speed is delta over time, e.g. deltaX 12 over deltaTime 0.5 gives 24; it stays 0
				// when deltaTime is not positive.
				if (l.deltaTime > 0) {
					deltaX = l.deltaX / l.deltaTime;
					deltaY = l.deltaY / l.deltaTime;
				}
				for (int i = 0; i < touchEvents_.Size(); i++) {
					TouchEvent evt = touchEvents_.ElementAt(i);
					if (evt.type == TouchEvent.TYPE_DRAG_CANCEL) {
						continue;
					}
					evt.x = x;
					evt.y = y;
					evt.speedX = deltaX;
					evt.speedY = deltaY;
				}
			}
			
			// Dispatch is first in, first out, and each event is removed before OnTouchEvent sees
			// it.
			while (touchEvents_.Size() > 0) {
				TouchEvent evt = touchEvents_.FirstElement();
				touchEvents_.RemoveElementAt(0);
				OnTouchEvent(evt);
			}
			
			// last2_ keeps the latest non-empty record so a quiet frame can reuse it.
			if (!last_.IsEmpty()) {
				last2_.Copy(this, last_);
			}
			start_.Clear();
			last_.Clear();
			lock_ = false;
			
			// Replayed records take the unlocked path, so they set start_ and last_ for the next
			// frame.
			for (int i = 0; i < delayNum_; i++) {
				OnReceiveTouchEvent(delay_[i]);
			}
			delayNum_ = 0;

			// Clears the id set on the previous call, then arms it again if no touch or left mouse
			// button is held now.
			if (delayEraseTouchDownComponentId_) {
				touchDownComponentId_ = -1;
				delayEraseTouchDownComponentId_ = false;
			}
			if (touchDownComponentId_ != -1 && UnityEngine.Input.touchCount == 0 && !UnityEngine.Input.GetMouseButton(0)) {
				delayEraseTouchDownComponentId_ = true;
			}
		}
		
		/// <summary>
		/// Adds events for one component to taskBuffer_ from the recorded motion; returns false
		/// when there was no input, the point misses the component, the one-touch rule blocks it,
		/// or the component has FLAG_EVENT_CONSUME, otherwise true.
		/// </summary>
		internal virtual bool DoEvent(TouchComponent c) {
			if (last_.IsEmpty()) {
				return false;
			}
			
			double scale = scaleRatio_ / 100f;
			
			int x = (int)((last_.x - x_) / scale);
			int y = (int)((last_.y - y_) / scale);
			
			int sx = (int)((start_.x - x_) / scale);
			int sy = (int)((start_.y - y_) / scale);
			
			int act = last_.action;
			
			TouchOption option = c.option;
			
			bool hit = CheckHitPointRect(x, y, c.x, c.y, c.width, c.height);

			if (!hit) {
				return false;
			}
			
			bool hitStart = CheckHitPointRect(sx, sy, c.x, c.y, c.width, c.height);

			bool tcontLast = CheckTouchKey(lastTouchList_, c.GetKey());
			int   ti       = SearchTouchKey(startTouchList_, c.GetKey());
			int   tiLast   = SearchTouchKey(lastTouchList_, c.GetKey());

			int start = taskBuffer_.Size();
			
			TouchEvent pointIn = null;
			
			// A one-touch component ignores everything but a down while another component id holds
			// the press.
			if (c.Check(TouchComponent.FLAG_ONE_TOUCH) && act != (int)MotionEvent.ACTION_DOWN &&
					touchDownComponentId_ != -1 && touchDownComponentId_ != c.id) {
				return false;
			}

			// Each branch depends on whether the component is already held (tcontLast) and whether
			// the press started on it (ti).
			switch (act) {
			case (int)MotionEvent.ACTION_DOWN:
				if (!tcontLast) {
					taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_POINT_IN, c));
					
					if (ti == -1) {
						touchDownComponentId_ = c.id;
						taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_POINT_DOWN, c));
						
						startTouchList_.Add(CreateTouchPoint(c.GetKey(), x, y, c));
						ti = startTouchList_.Size() - 1;
					}
				}
				break;
			case (int)MotionEvent.ACTION_CANCEL:
				break;
			// On release, a held component that was pressed counts as a tap when it moved less
			// than 15 units: start (10,10) to (20,18) gives 100+64=164, under 225, so TOUCH then
			// POINT_UP.
			case (int)MotionEvent.ACTION_UP:
				if (tcontLast) {
					if (ti != -1) {
						TouchPoint tp = startTouchList_.ElementAt(ti);
						
						float dragX = tp.x - x;
						float dragY = tp.y - y;
						float dragDistance = dragX * dragX + dragY * dragY;
						
						if (dragDistance < 15 * 15) {
							taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_TOUCH, c));
						}
						else {
							pointIn = CreateTouchEvent(TouchEvent.TYPE_POINT_UP, c);
							// A longer drag runs the move branch first, and the POINT_UP kept in
							// pointIn is appended after the drag event.
							goto case (int)MotionEvent.ACTION_MOVE;
						}
					}
					taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_POINT_UP, c));
				}
				else if (hitStart && start_.action == (int)MotionEvent.ACTION_DOWN) {
					// Pressed and released inside this component within one frame, so the whole
					// down, tap, up, out, cancel sequence is added at once.
					touchDownComponentId_ = c.id;
					taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_POINT_DOWN, c));
					taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_TOUCH, c));
					taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_POINT_UP, c));
					taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_POINT_OUT, c));
					taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_CANCEL, c));
				} else {
					// Released over a component that was not held: it is entered, released and
					// left in the same frame.
					taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_POINT_IN, c));
					taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_POINT_UP, c));
					taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_POINT_OUT, c));
				}
				break;
			// A held and pressed component gets a grid drag, a cell drag or a plain drag; held but
			// not pressed gets DRAG_POINT_IN; not held gets POINT_IN.
			case (int)MotionEvent.ACTION_MOVE:
				if (tcontLast) {
					if (ti != -1) {
						TouchPoint tp = startTouchList_.ElementAt(ti);
						
						int dragMoveX = 0;
						int dragMoveY = 0;
						
						// Grid drag counts whole cells since the drag base: with dragGridW 32,
						// base 100 and x 170, dx is 2 and the base moves to 164.
						if (option != null) {
							if (option.dragGridW > 0 || option.dragGridH > 0) {
								float dragX = x - tp.dragBaseX;
								float dragY = y - tp.dragBaseY;
								
								if (option.dragGridW > 0) {
									dragMoveX = (int)(dragX / option.dragGridW);
								}
								
								if (option.dragGridH > 0) {
									dragMoveY = (int)(dragY / option.dragGridH);
								}
							}
						}
						
						if (dragMoveX != 0 || dragMoveY != 0) {
							TouchEvent evt = CreateTouchEvent(TouchEvent.TYPE_DRAG_GRID, c);
							evt.dx = dragMoveX;
							evt.dy = dragMoveY;
							taskBuffer_.Add(evt);
							
							tp.dragBaseX += dragMoveX * option.dragGridW;
							tp.dragBaseY += dragMoveY * option.dragGridH;
						}
						else if (option != null && option.dragCell != null) {
							// dragCell is read by index: dx = (x - [0]) / ([2] / [4]), so
							// {0,0,300,200,3,2} and x 250 give dx 2; dy uses [1], [3] and [5] the
							// same way.
							TouchEvent evt = CreateTouchEvent(TouchEvent.TYPE_DRAG_CELL, c);
							if (option.dragCell[4] > 1) {
								evt.dx = (int)((x - option.dragCell[0]) / (option.dragCell[2] / (float)option.dragCell[4]));
							}
							if (option.dragCell[5] > 1) {
								evt.dy = (int)((y - option.dragCell[1]) / (option.dragCell[3] / (float)option.dragCell[5]));
							}
							// Indices strictly inside ([6], [6]+[7]) collapse to [6], and those at
							// or past the end shift down by [7]-1: with [6] 1 and [7] 3, 2 and 3
							// become 1 and 4 becomes 2; the same pair is applied to dy.
							if (option.dragCell.Length > 7) {
								int ex = option.dragCell[6];
								int ew = option.dragCell[7];
								if (ex < evt.dx && evt.dx < ex + ew) {
									evt.dx = ex;
								}
								else if (ex + ew <= evt.dx) {
									evt.dx -= ew - 1;
								}
								if (ex < evt.dy && evt.dy < ex + ew) {
									evt.dy = ex;
								}
								else if (ex + ew <= evt.dy) {
									evt.dy -= ew - 1;
								}
								
							}
							// Cell indices are clamped to 0 through [4]-1 and 0 through [5]-1.
							if (evt.dx >= option.dragCell[4]) {
								evt.dx = option.dragCell[4] - 1;
							}
							if (evt.dx < 0) {
								evt.dx = 0;
							}
							if (evt.dy >= option.dragCell[5]) {
								evt.dy = option.dragCell[5] - 1;
							}
							if (evt.dy < 0) {
								evt.dy = 0;
							}

							taskBuffer_.Add(evt);
						}
						else {
							// Plain drag reports the offset from where the press started on this
							// component.
							TouchEvent evt = CreateTouchEvent(TouchEvent.TYPE_DRAG, c);
							evt.dx = (int)(x - tp.x);
							evt.dy = (int)(y - tp.y);
							
							taskBuffer_.Add(evt);
						}
					}
					else {
						taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_DRAG_POINT_IN, c));
					}
				}
				else {
					taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_POINT_IN, c));
					
					// A press that started inside this component in this frame becomes a down plus
					// a drag from the press origin, and its start point is replaced.
					if (hitStart && start_.action == (int)MotionEvent.ACTION_DOWN) {
						touchDownComponentId_ = c.id;
						taskBuffer_.Add(CreateTouchEvent(TouchEvent.TYPE_POINT_DOWN, c));
						
						TouchEvent evt = CreateTouchEvent(TouchEvent.TYPE_DRAG, c);
						evt.dx = x - sx;
						evt.dy = y - sy;
						taskBuffer_.Add(evt);
						
						if (ti != -1) {
							startTouchList_.RemoveElementAt(ti);
						}
						startTouchList_.Add(CreateTouchPoint(c.GetKey(), x, y, c));
						ti = startTouchList_.Size() - 1;
					}
				}
				break;
			}
			
			if (pointIn != null) {
				taskBuffer_.Add(pointIn);
			}
			
			// A pinch goes to a component only when both pinch start points lie inside it and some
			// distance change is pending.
			if (multiTouchEnable_) {
				if (pinchDistance_ / scale != 0) {
					int[][] ps = pinchStartPoint_;
					if (CheckHitPointRect((int)((ps[0][0] - x_) / scale), (int)((ps[0][1] - y_) / scale), c.x, c.y, c.width, c.height) &&
							CheckHitPointRect((int)((ps[1][0] - x_) / scale), (int)((ps[1][1] - y_) / scale), c.x, c.y, c.width, c.height)) {
						
						// Pinch events are inserted after the leading run of positive events this
						// call added, i.e. before its first non-positive one.
						int i = start;
						for (; i < taskBuffer_.Size(); i++) {
							TouchEvent evt = taskBuffer_.ElementAt(i);
							if (!evt.IsPositive()) {
								break;
							}
						}
						
						// PINCH_START carries a pinch of 0; both events copy the start and current
						// points of the two pointers.
						if (pinchStart_) {
							TouchEvent evt = CreateTouchEvent(TouchEvent.TYPE_PINCH_START, c);
							
							evt.pinch = 0;
							JSystem.Arraycopy(pinchStartPoint_[0], 0, evt.pinchPointBegin_[0], 0, 2);
							JSystem.Arraycopy(pinchStartPoint_[1], 0, evt.pinchPointBegin_[1], 0, 2);
							JSystem.Arraycopy(pinchPointer_[0], 0, evt.pinchPointNow_[0], 0, 2);
							JSystem.Arraycopy(pinchPointer_[1], 0, evt.pinchPointNow_[1], 0, 2);

							taskBuffer_.InsertElementAt(evt, i++);
						}

						TouchEvent evt2 = CreateTouchEvent(TouchEvent.TYPE_PINCH, c);
						
						// Distance is converted to local units: 30 with a scale of 1.5 gives 20.
						evt2.pinch = (int)(pinchDistance_ / scale);
						JSystem.Arraycopy(pinchStartPoint_[0], 0, evt2.pinchPointBegin_[0], 0, 2);
						JSystem.Arraycopy(pinchStartPoint_[1], 0, evt2.pinchPointBegin_[1], 0, 2);
						JSystem.Arraycopy(pinchPointer_[0], 0, evt2.pinchPointNow_[0], 0, 2);
						JSystem.Arraycopy(pinchPointer_[1], 0, evt2.pinchPointNow_[1], 0, 2);
						
						taskBuffer_.InsertElementAt(evt2, i++);
						
						// Zeroing consumes the change, so later components in this frame receive
						// no pinch.
						pinchDistance_ = 0;
						
					}
				}
			}
			
			if (c.Check(TouchComponent.FLAG_EVENT_CONSUME)) {
				return false;
			}
	
			return true;
		}
		
		/// <summary>
		/// Frees pooled components whose hasCount is not positive, then re-locks registered and
		/// touched components so the pool cannot hand them out while they are in use, and turns
		/// registration on.
		/// </summary>
		public virtual void BeginTouchRegist(Graphics g) {
			for (int i = 0; i < componentBuffer_.Size(); i++) {
				TouchComponent c = componentBuffer_.ElementAt(i);
				if (c.hasCount <= 0) {
					c.isLock = false;	
				}
			}
			
			for (int i = 0; i < components_.Size(); i++) {
				TouchComponent c = components_.ElementAt(i);
				c.isLock = true;
				if (c.option != null) {
					c.option.Lock = true;
				}
			}
			
			
			for (int i = 0; i < startTouchList_.Size(); i++) {
				TouchComponent c = startTouchList_.ElementAt(i).component;
				if (c != null) {
					c.isLock = true;
					if (c.option != null) {
						c.option.Lock = true;
					}
				}
			}
			
			for (int i = 0; i < lastTouchList_.Size(); i++) {
				TouchComponent c = lastTouchList_.ElementAt(i).component;
				if (c != null) {
					c.isLock = true;
					if (c.option != null) {
						c.option.Lock = true;
					}
				}
			}

			registTouch = true;
		}
		
		public virtual void EndTouchRegist(Graphics g) {
			registTouch = false;
		}
		public virtual void SetTouchRegistEnable(bool enable) {
			registTouch = enable;
		}
		
		/// <summary>
		/// graphics_ is set only while Draw runs, so GetGameWidth and GetGameHeight use its scale
		/// only during drawing; the window scale stack is emptied before and after.
		/// </summary>
		internal void OnDraw(Graphics g) {
			graphics_ = g;

			windowsScaleBackup_.Clear();
			windowsScaleGraphics_.Clear();
			try {
				Draw(g);
			} finally {
				graphics_ = null;
				windowsScaleBackup_.Clear();
				windowsScaleGraphics_.Clear();
			}
		} 
		
		public bool IsTouch() {
			return touch_;
		}

		public bool IsMultiTouchEnable() {
			return multiTouchEnable_;
		}

		public int GetComponentLength() {
			Graphics g = Graphics.GetCurrent();
			return components_.Size();
		}

		public TouchComponent GetComponent(int index) {
			Graphics g = Graphics.GetCurrent();
			return components_.ElementAt(index);
		}

		/// <summary>
		/// Returns the first match in components_ order, which after DoBegin is ascending priority.
		/// </summary>
		public TouchComponent GetComponent(int id, int value) {
			int len = GetComponentLength();
			for (int i = 0; i < len; i++) {
				TouchComponent c = GetComponent(i);
				if (c.id == id && c.value == value) {
					return c;
				}
			}
			return null;
		}

		public TouchComponent GetComponentId(int id) {
			int len = GetComponentLength();
			for (int i = 0; i < len; i++) {
				TouchComponent c = GetComponent(i);
				if (c.id == id) {
					return c;
				}
			}
			return null;
		}
		

		public bool CheckTouch(int id, int value) {
			// Key-based checks compare id and value through TouchComponent.GetKey; the id-only
			// overloads accept any value.
			return CheckTouchKey(lastTouchList_, TouchComponent.GetKey(id, value));
		}

		public bool CheckTouch(int id) {
			return CheckTouchId(lastTouchList_, id);
		}
		
		public bool CheckFirstTouch(int id, int value) {
			return CheckTouchKey(startTouchList_, TouchComponent.GetKey(id, value));
		}
		
		public bool CheckFirstTouch(int id) {
			return CheckTouchId(startTouchList_, id);
		}

		private int SearchTouchKey(Vector<TouchPoint> list, long key) {
			for (int i = 0; i < list.Size(); i++) {
				if (list.ElementAt(i).key == key) {
					return i;
				}
			}
			return -1;
		}

		private int SearchTouchId(Vector<TouchPoint> list, int id) {
			for (int i = 0; i < list.Size(); i++) {
				if (list.ElementAt(i).id == id) {
					return i;
				}
			}
			return -1;
		}

		private bool CheckTouchKey(Vector<TouchPoint> list, long key) {
			return SearchTouchKey(list, key) != -1;
		}
		
		private bool CheckTouchId(Vector<TouchPoint> list, int id) {
			return SearchTouchId(list, id) != -1;
		}
		
		
		protected Vector<TouchEvent> GetTouchEventsId(int id) {
			return GetTouchEventsId(id, -1);
		}
		
		
		/// <summary>
		/// A type of -1 matches every type; the result is a new list of events for that component
		/// id.
		/// </summary>
		protected Vector<TouchEvent> GetTouchEventsId(int id, int type) {
			Vector<TouchEvent> evts = new Vector<TouchEvent>();
			
			for (int i = 0; i < touchEvents_.Size(); i++) {
				TouchEvent evt = touchEvents_.ElementAt(i);
				
				if (evt.component.id != id) {
					continue;
				}
				
				if (type == -1 || evt.type == type) {
					evts.Add(evt);
				}
			}
			
			return evts;
		}
		
		
		protected Vector<TouchEvent> GetTouchEventsKey(long key) {
			return GetTouchEventsKey(key, -1);
		}
		
		
		protected Vector<TouchEvent> GetTouchEventsKey(long key, int type) {
			Vector<TouchEvent> evts = new Vector<TouchEvent>();
			
			for (int i = 0; i < touchEvents_.Size(); i++) {
				TouchEvent evt = touchEvents_.ElementAt(i);
				
				if (evt.component.GetKey() != key) {
					continue;
				}
				
				
				
				if (type == -1 || evt.type == type) {
					evts.Add(evt);
				}
			}
			
			return evts;
		}
		
		
		protected TouchEvent GetTouchEventId(int id) {
			return GetTouchEventId(id, -1);
		}
		
		
		protected TouchEvent GetTouchEventId(int id, int type) {
			for (int i = 0; i < touchEvents_.Size(); i++) {
				TouchEvent evt = touchEvents_.ElementAt(i);
				
				if (evt.component.id != id) {
					continue;
				}
				
				if (type == -1 || evt.type == type) {
					return evt;
				}
			}
			
			return null;
		}
		
		
		protected TouchEvent GetTouchEventKey(long key) {
			return GetTouchEventKey(key, -1);
		}
		
		
		protected TouchEvent GetTouchEventKey(long key, int type) {
			for (int i = 0; i < touchEvents_.Size(); i++) {
				TouchEvent evt = touchEvents_.ElementAt(i);
				
				if (evt.component.GetKey() != key) {
					continue;
				}
				
				if (type == -1 || evt.type == type) {
					return evt;
				}
			}
			
			return null;
		}
		
		
		protected TouchEvent GetTouchEventFlag(int flag) {
			return GetTouchEventFlag(flag, -1);
		}
		
		
		protected TouchEvent GetTouchEventFlag(int flag, int type) {
			for (int i = 0; i < touchEvents_.Size(); i++) {
				TouchEvent evt = touchEvents_.ElementAt(i);
				
				if (!evt.component.Check(flag)) {
					continue;
				}
				
				if (type == -1 || evt.type == type) {
					return evt;
				}
			}
			
			return null;
		}
		
		
		protected Vector<TouchEvent> GetTouchEventsFlag(int flag) {
			return GetTouchEventsFlag(flag, -1);
		}
		
		
		protected Vector<TouchEvent> GetTouchEventsFlag(int flag, int type) {
			Vector<TouchEvent> evts = new Vector<TouchEvent>();

			for (int i = 0; i < touchEvents_.Size(); i++) {
				TouchEvent evt = touchEvents_.ElementAt(i);
				
				if (!evt.component.Check(flag)) {
					continue;
				}
				
				if (type == -1 || evt.type == type) {
					evts.Add(evt);
				}
			}
			
			return evts;
		}
		
		protected TouchEvent CreateTouchEvent(int type) {
			return CreateTouchEvent(type, null);
		}
		
		/// <summary>
		/// Events come from per-frame pools whose counters DoBegin resets, so an event must not be
		/// kept past the next frame: a later call reinitializes it.
		/// </summary>
		protected TouchEvent CreateTouchEvent(int type, TouchComponent component) {
			int setpinch = 0;
			if (type == TouchEvent.TYPE_PINCH || type == TouchEvent.TYPE_PINCH_START) {
				setpinch = 1;
			}
			
			if (touchEventBufferNum_[setpinch] >= touchEventBuffer_[setpinch].Size()) {
				touchEventBuffer_[setpinch].Add(new TouchEvent());
			}
			
			TouchEvent evt = touchEventBuffer_[setpinch].ElementAt(touchEventBufferNum_[setpinch]);
			touchEventBufferNum_[setpinch]++;
			
			
			// Only pinch-pool events carry the 2x2 pinch point arrays, allocated once and then
			// reused.
			if (setpinch == 1 && evt.pinchPointBegin_ == null) {
				evt.pinchPointBegin_ = JTool.MakeArray<int[][]>(2, 2);
				evt.pinchPointNow_ = JTool.MakeArray<int[][]>(2, 2);
			}
			
			evt.Init();
			evt.type = type;
			evt.component = component;
			
			return evt;
		}
		
		public void SetScaleRatio(float scale) {
			scaleRatio_ = scale;
		}

		public float GetScaleRatio() {
			return scaleRatio_;
		}

		public void SetX(int x) {
			x_ = x;
		}

		public int GetX() {
			return x_;
		}

		public void SetY(int y) {
			y_ = y;
		}

		public int GetY() {
			return y_;
		}

		public void SetWidth(int width) {
			width_ = width;
		}

		public int GetWidth() {
			return width_;
		}

		public void SetHeight(int height) {
			height_ = height;
		}

		public int GetHeight() {
			return height_;
		}

		public void SetLocation(int x, int y) {
			x_ = x;
			y_ = y;
		}

		public void SetSize(int width, int height) {
			width_ = width;
			height_ = height;
		}

		/// <summary>
		/// Game width is the surface width over the scale percent: 640 at 200 gives 320, with 0.01
		/// added against float truncation; if the drawing scale differs, e.g. 100, ratio is 50 and
		/// the width becomes 640.
		/// </summary>
		public int GetGameWidth() {
			int width = (int)(GetWidth() * 100 / GetScaleRatio() + 0.01f);
			if (graphics_ != null && graphics_.GetScale() != GetScaleRatio()) {
				float ratio = graphics_.GetScale() * 100 / GetScaleRatio();
				width = (int)(width * 100 / ratio);
			}
			return width;
		} 

		public int GetGameHeight() {
			int height = (int)(GetHeight() * 100 / GetScaleRatio() + 0.01f);
			if (graphics_ != null && graphics_.GetScale() != GetScaleRatio()) {
				float ratio = graphics_.GetScale() * 100 / GetScaleRatio();
				height = (int)(height * 100 / ratio);
			}
			return height;
		} 

		protected float scaleRatio_;
		protected Graphics graphics_;
		/// <summary>
		/// Shrinks drawing so the game area fits the viewport: a 640x480 game in an 800x600
		/// viewport gives 80% on both axes and scale scaleRatio_*0.8; a game at least as large as
		/// the viewport returns without pushing.
		/// </summary>
		public void BeginWindow(Graphics g) {
			int[] viewport = IApplication.GetCurrentApp().GetViewport();
			int gameWidth = GetGameWidth();
			int gameHeight = GetGameHeight();
			int ag = gameWidth * 100 / viewport[0];
			int ah = gameHeight * 100 / viewport[1];
			if (ag > 100) ag = 100;
			if (ah > 100) ah = 100;
			// The smaller of the two percentages is used so both dimensions fit.
			int s = (ag <= ah)? ag: ah;
			if (s == 100) {
				return;
			}
			windowsScaleGraphics_.Add(g);
			windowsScaleBackup_.Add(g.GetScale());
			g.Scale(GetScaleRatio() * s / 100f);
		}
		/// <summary>
		/// Pops the latest pushed Graphics and restores its saved scale; does nothing when
		/// BeginWindow pushed nothing.
		/// </summary>
		public void EndWindow() {
			if (windowsScaleBackup_.Count > 0 && windowsScaleGraphics_.Count > 0) {
				float scale = windowsScaleBackup_[windowsScaleBackup_.Count - 1];
				windowsScaleGraphics_.Last().Scale(scale);
				windowsScaleGraphics_.RemoveAt(windowsScaleGraphics_.Count - 1);
				windowsScaleBackup_.RemoveAt(windowsScaleBackup_.Count - 1);
			}
		}
		public bool IsWindowMode() {
			return windowsScaleBackup_.Count > 0 && windowsScaleGraphics_.Count > 0;
		}
		protected System.Collections.Generic.List<float> windowsScaleBackup_ = new System.Collections.Generic.List<float>();
		protected System.Collections.Generic.List<Graphics> windowsScaleGraphics_ = new System.Collections.Generic.List<Graphics>();
		
		/// <summary>
		/// The rectangle is half-open: x equal to rcx+rcw is outside.
		/// </summary>
		protected bool CheckHitPointRect(int x, int y, int rcx, int rcy, int rcw, int rch) {
			return rcx <= x && x < rcx + rcw && rcy <= y && y < rcy + rch;
		}
		
		private object OnReceiveTouchEvent_lock1 = new object();
		private object OnReceiveTouchEvent_lock2 = new object();
		
		/// <summary>
		/// One static record is shared by all instances and overwritten by each call.
		/// </summary>
		private static MotionEventRecord onReceiveTouchEvent_tmp = new MotionEventRecord();
		
		public virtual void OnReceiveTouchEvent(MotionEvent evt) {
			lock (OnReceiveTouchEvent_lock1) {
				onReceiveTouchEvent_tmp.Copy(this, evt);
				OnReceiveTouchEvent(onReceiveTouchEvent_tmp);
			}
		}
		
		/// <summary>
		/// While a frame is locked the record is copied into the delay queue, grown by one slot at
		/// a time with reused records; otherwise start_ takes the first record since DoEnd and
		/// last_ every record.
		/// </summary>
		public void OnReceiveTouchEvent(MotionEventRecord evt) {
			lock (OnReceiveTouchEvent_lock2) {
				if (lock_) {
					MotionEventRecord rev = null;
					if (delayNum_ >= delay_.Length) {
						MotionEventRecord[] newdelay = new MotionEventRecord[delay_.Length + 1];
						JSystem.Arraycopy(delay_, 0, newdelay, 0, delay_.Length);
						newdelay[newdelay.Length - 1] = new MotionEventRecord();
						delay_ = newdelay;
					}
					
					rev = delay_[delayNum_];
					rev.Copy(this, evt);
					delayNum_++;
					return;
				}
				
				if (start_.IsEmpty()) {
					start_.Copy(this, evt);
				}

				last_.Copy(this, evt);
				
				// Pinch tracking compares the two-pointer distance before and after this record.
				if (multiTouchEnable_) {
					int act = evt.GetAction();
					
					// For action codes 3 and 4 both pointers are marked absent and any pending
					// distance is dropped.
					if (act == 3 || act == 4) {
						pinchPointer_[0][2] = pinchPointer_[1][2] = -1;
						pinchDistance_ = 0;
					}
					else {
						int dis1 = -1;
						if (pinchPointer_[0][2] != -1 && pinchPointer_[1][2] != -1) {
							int x = pinchPointer_[1][0] - pinchPointer_[0][0];
							int y = pinchPointer_[1][1] - pinchPointer_[0][1];
							
							dis1 = (int)JMath.Sqrt(x * x + y * y);
						}
						
						pinchPointer_[0][2] = pinchPointer_[1][2] = -1;
						
						int count = evt.GetPointerCount();
						for (int i = 0; i < count; i++) {
							int pid = evt.GetPointerId(i);
							
							// Only pointer ids 0 and 1 are tracked, and certain action bit
							// patterns skip pointer 0 or 1; the y gets the touch offset unless the
							// event is a mouse.
							if (pid >= 2) {
								continue;
							}
							
							if (pid == 0 && (act & 6) == 6) {
								continue;
							}
							if (pid == 1 && (act & 0x0106) == 0x0106) {
								continue;
							}
							
							pinchPointer_[pid][0] = (int)evt.GetX(i);
							pinchPointer_[pid][1] = (int)evt.GetY(i) + (!evt.IsMousePointer() ? GetTouchOffset() : 0);
							pinchPointer_[pid][2] = pid;
						}

						int dis2 = -1;
						if (pinchPointer_[0][2] != -1 && pinchPointer_[1][2] != -1) {
							int x = pinchPointer_[1][0] - pinchPointer_[0][0];
							int y = pinchPointer_[1][1] - pinchPointer_[0][1];
							
							dis2 = (int)JMath.Sqrt(x * x + y * y);
						}

						// A second pointer just appearing sets the pinch start points and arms
						// PINCH_START.
						if (dis1 == -1 && dis2 != -1) {
							pinchStartPoint_[0][0] = pinchPointer_[0][0];
							pinchStartPoint_[0][1] = pinchPointer_[0][1];
							pinchStartPoint_[1][0] = pinchPointer_[1][0];
							pinchStartPoint_[1][1] = pinchPointer_[1][1];
							pinchStart_ = true;
						}
						
						// Distance changes add up until consumed: 100 apart then 130 adds 30; if
						// either pointer is missing the total resets to 0.
						if (dis1 == -1 || dis2 == -1) {
							pinchDistance_ = 0;
						} else {
							pinchDistance_ += (int)(dis2 - dis1);
						}
					}
				}
			}
		}
		
		private object OnReceiveTrackballEvent_lock = new object();
		
		public void OnReceiveTrackballEvent(MotionEvent evt) {
			lock (OnReceiveTrackballEvent_lock) {
			}
		}
		
		public virtual void OnKeyDown(int key) {
		}

		public void OnKeyUp(int key) {
		}
		
		public virtual void OnKeyDown(int keyCode, KeyEvent evt) {
		}

		public virtual void OnKeyUp(int keyCode, KeyEvent evt) {
		}
		
		/// <summary>
		/// The returned array is a shared static buffer; the next call overwrites it, so copy
		/// values out first.
		/// </summary>
		private static int[] screenTouchToLocal_result = new int[2];
		public int[] ScreenTouchToLocal(int x, int y) {
			double scale = scaleRatio_ / 100f;
			screenTouchToLocal_result[0] = (int) ((x - x_) / scale);
			screenTouchToLocal_result[1] = (int) ((y - y_ + GetTouchOffset()) / scale);
			return screenTouchToLocal_result;
		}

		private static int[] localTouchToScreen_result = new int[2];
		/// <summary>
		/// Reverses ScreenTouchToLocal: with scale 2, x_ 10, y_ 0 and offset -18, local (50,100)
		/// maps to screen (110,218) and back.
		/// </summary>
		public int[] LocalTouchToScreen(int x, int y) {
			double scale = scaleRatio_ / 100f;
			localTouchToScreen_result[0] = (int) (x * scale + x_);
			localTouchToScreen_result[1] = (int) (y * scale + y_ - GetTouchOffset());
			return localTouchToScreen_result;
		}

		/// <summary>
		/// touchOffset_ is scaled by dpi over 320 and the app's resolution percent, then reduced by
		/// the status bar height when a top bar is shown: 320 dpi at 100 gives -18, and a 24-unit
		/// bar makes it -42.
		/// </summary>
		public int GetTouchOffset() {
			Canvas cv = Canvas.GetInstance();
			int offset = (int)(touchOffset_ * UnityEngine.Screen.dpi / 320f * IApplication.GetCurrentApp().GetResolutionScaleRatio() / 100f);
			if (!cv.IsFullscreen() && cv.GetStatusBarPosition() == Canvas.TOP) {
				offset -= cv.GetStatusBarHeight();
			}
			return offset;
		}
		
		int touchOffset_;
		
		public int lastTouchX;
		public int lastTouchY;
		bool registTouch_;

		/// <summary>
		/// A held or pressed component's key, split into id and value, with its press position and
		/// the base from which grid drags are measured.
		/// </summary>
		public class TouchPoint {
			public long key;
			
			public int id;
			public int value;
			
			public float x;
			public float y;
			
			public float dragBaseX;
			public float dragBaseY;
			
			public TouchComponent component;
			public TouchPoint() {
			}
			public void Init(long key, float x, float y, TouchComponent component) {
				int[] tmp = BitUtil.Split(key);
				this.key = key;
				this.x = x;
				this.y = y;
				this.id = tmp[0];
				this.value = tmp[1];
				
				this.dragBaseX = x;
				this.dragBaseY = y;
				
				this.component = component;
			}
		}

		public abstract void Draw(Graphics g);
		protected abstract void OnTouchEvent(TouchEvent evt);
		public abstract bool IsGameSurface();
		public abstract void RotateClear();
		public virtual bool CanRegistComponent() {
			return true;
		}

		/// <summary>
		/// Copy of one motion event; action -1 marks it empty.
		/// </summary>
		public class MotionEventRecord {
			public int action;
			public float x;
			public float y;
			public float deltaX;
			public float deltaY;
			public float deltaTime;
			public int pointerCount;
			public int[] pointerIds;
			public float[] pointerPos;
			public float[] pointerDelta;
			public bool isMousePointer;
			
			public MotionEventRecord () {
				Clear();
			}

			public bool IsEmpty () {
				return action == -1;
			}
			
			public void Clear () {
				action = -1;
			}
			
			private static MultiTouch multiTouch_;
			
			/// <summary>
			/// The main y gets the touch offset for non-mouse input while per-pointer positions
			/// stay raw; the pointer arrays are reallocated only when the pointer count changes.
			/// </summary>
			public void Copy (SurfaceBase surface, MotionEvent evt) {
				action = evt.GetAction();
				x = evt.GetX();
				y = evt.GetY() + (!evt.IsMousePointer() ? surface.GetTouchOffset() : 0);
				deltaX = evt.GetDeltaX();
				deltaY = evt.GetDeltaY();
				deltaTime = evt.GetDeltaTime();
				
				if (multiTouch_ == null) {
					multiTouch_ = new MultiTouch();
				}
				
				multiTouch_.Set(evt);
				
				pointerCount = multiTouch_.GetPointerCount();
				if (pointerIds == null || pointerIds.Length != pointerCount) {
					pointerIds = new int[pointerCount];
					pointerPos = new float[pointerCount * 2];
					pointerDelta = new float[pointerCount * 3];
				}
				
				for (int i = 0; i < pointerCount; i++) {
					pointerIds[i] = multiTouch_.GetPointerId(i);
					pointerPos[i * 2] = multiTouch_.GetX(i);
					pointerPos[i * 2 + 1] = multiTouch_.GetY(i);
					pointerDelta[i * 3] = multiTouch_.GetDeltaX(i);
					pointerDelta[i * 3 + 1] = multiTouch_.GetDeltaY(i);
					pointerDelta[i * 3 + 2] = multiTouch_.GetDeltaTime(i);
				}
				
				isMousePointer = evt.IsMousePointer();
			}

			/// <summary>
			/// Copies scalars and pointerCount, but each pointer array only when the source has
			/// one, so a null source array leaves the old contents.
			/// </summary>
			public void Copy (SurfaceBase surface, MotionEventRecord evt) {
				action = evt.action;
				x = evt.x;
				y = evt.y;
				deltaX = evt.deltaX;
				deltaY = evt.deltaY;
				deltaTime = evt.deltaTime;
				
				isMousePointer = evt.isMousePointer;
				
				pointerCount = evt.pointerCount;
				if (evt.pointerIds != null) {
					if (pointerIds == null || pointerIds.Length != evt.pointerIds.Length) {
						pointerIds = new int[evt.pointerIds.Length];
					}
					JSystem.Arraycopy(evt.pointerIds, 0, pointerIds, 0, pointerIds.Length);
				}

				if (evt.pointerPos != null) {
					if (pointerPos == null || pointerPos.Length != evt.pointerPos.Length) {
						pointerPos = new float[evt.pointerPos.Length];
					}
					JSystem.Arraycopy(evt.pointerPos, 0, pointerPos, 0, pointerPos.Length);
				}

				if (evt.pointerDelta != null) {
					if (pointerDelta == null || pointerDelta.Length != evt.pointerDelta.Length) {
						pointerDelta = new float[evt.pointerDelta.Length];
					}
					JSystem.Arraycopy(evt.pointerDelta, 0, pointerDelta, 0, pointerDelta.Length);
				}
			}

			public int GetAction () {
				return action;
			}

			public float GetX () {
				return x;
			}

			public float GetY () {
				return y;
			}

			public float GetDeltaX () {
				return deltaX;
			}

			public float GetDeltaY () {
				return deltaY;
			}

			public float GetDeltaTime () {
				return deltaTime;
			}

			public bool IsMousePointer () {
				return isMousePointer;
			}

			public int GetPointerCount () {
				return pointerCount;
			}
			
			public int GetPointerId (int pointerIndex) {
				return pointerIds[pointerIndex];
			}

			public float GetX (int index) {
				return pointerPos[index * 2];
			}

			public float GetY (int index) {
				return pointerPos[index * 2 + 1];
			}

			public float GetDeltaX (int index) {
				return pointerDelta[index * 3];
			}

			public float GetDeltaY (int index) {
				return pointerDelta[index * 3 + 1];
			}

			public float GetDeltaTime (int index) {
				return pointerDelta[index * 3 + 2];
			}
			
			/// <summary>
			/// Wraps the current MotionEvent so per-pointer reads that throw return 0 instead.
			/// </summary>
			private class MultiTouch {
				MotionEvent event_;
				public MultiTouch () {
				}
				public void Set(MotionEvent evt) {
					event_ = evt;
				}
				
				public int GetPointerCount () {
					return event_.GetPointerCount();
				}

				public int GetPointerId (int index) {
					return event_.GetPointerId(index);
				}

				public float GetX (int index) {
					float result;
					try {
						result = event_.GetX(index);
					} catch (System.Exception) {
						result = 0;
					}
					return result;
				}

				public float GetY (int index) {
					float result;
					try {
						result = event_.GetY(index);
					} catch (System.Exception) {
						result = 0;
					}
					return result;
				}

				public float GetDeltaX (int index) {
					float result;
					try {
						result = event_.GetDeltaX(index);
					} catch (System.Exception) {
						result = 0;
					}
					return result;
				}

				public float GetDeltaY (int index) {
					float result;
					try {
						result = event_.GetDeltaY(index);
					} catch (System.Exception) {
						result = 0;
					}
					return result;
				}

				public float GetDeltaTime (int index) {
					float result;
					try {
						result = event_.GetDeltaTime(index);
					} catch (System.Exception) {
						result = 0;
					}
					return result;
				}
			}
		}
	}
}
