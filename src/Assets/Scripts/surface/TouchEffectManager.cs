/*
 * Keeps the list of live touch effects for all surfaces and reuses their objects through a pool.
 * AddEffect takes a pooled effect that is not currently live, or creates one, then initialises and
 * adds it. Frame advances every effect and removes expired ones. Draw paints them. The Remove
 * methods drop effects by instance, index, surface, effect id or component. Removing from the live
 * list is what returns an effect to the pool.
 */
using bririlin.common.cfg;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace surface
{
public class TouchEffectManager
{
 internal static TouchEffectManager instance_;
 public FastVector<TouchEffect> effects = new FastVector<TouchEffect>();
 /// <summary>
 /// Every effect ever created; an entry is free for reuse whenever it is absent from effects.
 /// </summary>
 private FastVector<TouchEffect> effectsBuffer_ = new FastVector<TouchEffect>();

 private TouchEffectManager() {}

 public static TouchEffectManager GetInstance()
 {
  if(instance_ != null) return instance_;

  instance_ = new TouchEffectManager();

  return instance_;
 }

 public void Add(TouchEffect effect)
 {
  effects.Add(effect);
 }

 public void Frame()
 {
  // Runs backwards so removing element i does not shift the ones not yet visited.
  for(int i = effects.Size() - 1; i >= 0 ; i --)
  {
   bool ret = effects.ElementAt(i).Frame();
   if(ret) effects.RemoveElementAt(i);
  }
 }

 public void Draw(Graphics g)
 {
  for(int i = 0; i < effects.Size(); i ++)
  {
   try
   {
    // Each effect draws inside its own try, so one failing effect does not stop the rest; the
    // error is logged only when Config.PRINT is set.
    effects.ElementAt(i).Draw(g);
   }
   catch(System.Exception e)
   {
    if(Config.PRINT) Log.Info(e);
   }
  }
 }

 public void Clear()
 {
  for(int i = effects.Size() - 1; i >= 0; i --) RemoveEffect(i);

  effects.RemoveAllElementsKeep();
 }

 public void RemoveEffect(TouchEffect effect)
 {
  effects.RemoveElement(effect);
 }

 public void RemoveEffect(int index)
 {
  effects.RemoveElementAt(index);
 }

 public void RemoveSurface(SurfaceBase surface)
 {
  for(int i = effects.Size() - 1; i >= 0; i --)
  {
   if(effects.ElementAt(i).surface_ == surface)
   {
    RemoveEffect(i);
   }
  }
 }

 public void RemoveId(int id)
 {
  for(int i = effects.Size() - 1; i >= 0; i --)
  {
   if(effects.ElementAt(i).id_ == id)
   {
    RemoveEffect(i);
   }
  }
 }

 public void RemoveComponentId(SurfaceBase surface, int componentId)
 {
  for(int i = effects.Size() - 1; i >= 0; i --)
  {
   TouchEffect te = effects.ElementAt(i);
   // The component id is taken from the stored key; effects created without a component have key
   // 0.
   if(te.surface_ == surface && TouchComponent.GetId(te.key_) == componentId)
   {
    RemoveEffect(i);
   }
  }
 }

 public void RemoveComponentKey(SurfaceBase surface, long componentKey)
 {
  for(int i = effects.Size() - 1; i >= 0; i --)
  {
   TouchEffect te = effects.ElementAt(i);
   if(te.surface_ == surface && te.key_ == componentKey)
   {
    RemoveEffect(i);
   }
  }
 }

 public TouchEffect AddEffect(SurfaceBase surface,
                              int id,
                              float x,
                              float y,
                              TouchComponent component)
 {
  return AddEffect(surface, id, x, y, component, null);
 }

 public TouchEffect AddEffect(SurfaceBase surface,
                              int id,
                              float x,
                              float y,
                              TouchComponent component,
                              object arg)
 {
  TouchEffect effect = null;
  // Finding a free entry checks live membership for each pooled effect, so the cost grows with
  // both list sizes.
  for(int i = 0; i < effectsBuffer_.Size(); i ++)
  {
   TouchEffect te = effectsBuffer_.ElementAt(i);
   if(effects.Contains(te)) continue;

   effect = te;
   break;
  }

  if(effect == null) effectsBuffer_.Add(effect = new TouchEffect());

  effect.Init(surface, id, x, y, component, arg);

  Add(effect);

  return effect;
 }
}
}
