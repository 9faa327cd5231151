/*
 * Runs callbacks later through the current app's RunOnUiThread. Post hands a callback over at
 * once, while PostAtTime and PostDelayed put it in a locked queue and start one background thread
 * if none is running. That thread polls the queue, forwards due entries through Post, sleeps until
 * the nearest deadline and exits once the queue is empty.
 */
using System.Collections.Generic;
using java.lang;
using System.Threading;

namespace bririlin.unity.ui {
		public class Handler {
				private class PostData {
						public ThreadStart  start;
						public long uptimeMillis;
						public long delayMillis;
						public long beginTime;
						public PostData(ThreadStart start, object token = null) {
								this.start = start;
								// long.MaxValue marks a timing field as unused; each scheduling
								// method sets one of the two.
								uptimeMillis = long.MaxValue;
								delayMillis = long.MaxValue;
								beginTime = JSystem.CurrentTimeMillis();
						}
				}

				private Thread thread_;
				private List<PostData> postQueue_ = new List<PostData>();

				public Handler () {

				}



				public bool Post (ThreadStart start) {
						IApplication application = IApplication.GetCurrentApp();
						application.RunOnUiThread(new ThreadStart(()=>{start();}), false);
						return true;
				}

				public bool PostAtTime (ThreadStart start, long uptimeMillis) {
						PostData postData = new PostData(start);
						postData.uptimeMillis = uptimeMillis;
						lock (postQueue_) {
						postQueue_.Add(postData);
						// The worker is started under the lock, so two posts cannot both start
						// one.
						if (thread_ == null) {
								thread_ = new Thread(new ThreadStart(Run));
								thread_.Start();
						}
						}
						return true;
				}

				public bool PostDelayed (ThreadStart start, long delayMillis) {
						PostData postData = new PostData(start);
						postData.delayMillis = delayMillis;
						lock (postQueue_) {
						postQueue_.Add(postData);
						if (thread_ == null) {
								thread_ = new Thread(new ThreadStart(Run));
								thread_.Start();
						}
						}
						return true;
				}

				private void Run ()  {
						try {
								do {
										// Sleep is capped at 1000 ms per pass, so the queue is
										// rechecked at least that often.
										long nextUptime = 1000;
										lock (postQueue_) {
										for (int msgIndex = 0; msgIndex < postQueue_.Count; msgIndex++) {
												PostData msg = postQueue_[msgIndex];
												bool bCallback = false;
												long nextCallbackTime = 0;
												if (msg.uptimeMillis != long.MaxValue) {
														if (msg.uptimeMillis <= JSystem.CurrentTimeMillis()) {
																bCallback = true;
														} else {
																nextCallbackTime = msg.uptimeMillis - JSystem.CurrentTimeMillis();
														}
												}
												if (msg.delayMillis != long.MaxValue) {
														if (msg.delayMillis <= JSystem.CurrentTimeMillis() - msg.beginTime) {
																bCallback = true;
														} else {
																// Example: a delay of 300 posted at 1000 and checked
																// at 1100 gives 300 - 100 = 200 ms still to wait.
																nextCallbackTime = msg.delayMillis - (JSystem.CurrentTimeMillis() - msg.beginTime);
														}
												}

												if (bCallback) {
														postQueue_.RemoveAt(msgIndex);
														Post(msg.start);
														// Stepping back keeps the index on the entry that
														// RemoveAt shifted into this slot.
														msgIndex--;
												} else {
														if (nextCallbackTime < nextUptime) {
																nextUptime = nextCallbackTime;
														}
												}
										}
										}

										if (nextUptime > 0) {
												JThread.Sleep(nextUptime);
										}
								} while (!StopIfEmpty());
						} finally {
								lock (postQueue_) {
										// StopIfEmpty may already have cleared thread_ and a later
										// post may have started a new thread, so only this
										// thread's own reference is cleared.
										if (thread_ == Thread.CurrentThread) {
												thread_ = null;
										}
								}
						}
				}

				private bool StopIfEmpty () {
						lock (postQueue_) {
								if (postQueue_.Count > 0) {
										return false;
								}
								// Clearing under the posting lock means the next post starts a
								// fresh thread.
								thread_ = null;
								return true;
						}
				}
		}
}
