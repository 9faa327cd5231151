/*
 * Performs blocking HTTP requests through Unity's WWW class, with every WWW access run through the
 * current app's UI thread. Connect wraps _connect in a loop that can ask the user whether to
 * reconnect, but only after a timeout or transport error and only when retry is enabled. _connect
 * adds a timestamp parameter to the URL, polls until the request completes or 60 seconds pass,
 * then checks an optional OK header and splits the body into chunks. Failures are thrown and also
 * kept in the error fields, which callers read through the Get and Pop accessors. _connect clears
 * those fields before it makes a request, and Interrupt aborts a request in flight.
 */
using System;
using System.IO;
using System.Text;

using bririlin.common.cfg;
using bririlin.unity.native;
using bririlin.unity.ui;
using Dialog = bririlin.unity.native.util.Dialog;
using bririlin.unity.util;

using java.lang;
using java.io;
using IOException = java.io.IOException;
using java.util;

using UnityEngine;

namespace bririlin.unity.io
{
	public class HttpObject
	{
		/// <summary>
		/// The live request. It is null when idle, after a timeout or after Interrupt, and
		/// IsConnect reports exactly that.
		/// </summary>
		protected WWW http_;
		protected string errorUrl_;
		protected int errorCode_;
		protected string errorText_;
		/// <summary>
		/// Holds the whole response body as text, or the composed license message, for
		/// GetErrorText2; errorText_ holds only the parsed message.
		/// </summary>
		protected string errorTextOrg_;
		protected Exception error_;
		/// <summary>
		/// Set only for timeouts and transport errors, and only when retry is enabled; Connect
		/// reads it to decide whether to offer the reconnect dialog.
		/// </summary>
		protected bool askRetry_;
		/// <summary>
		/// Checked before the timeout case, so an aborted request is reported as interrupted and is
		/// never offered for retry.
		/// </summary>
		protected bool interrupted_;

		public HttpObject (bool retryEnable = false)
		{
			this.IsRetryEnable = retryEnable;
		}

		/// <summary>
		/// Returns only the first chunk, since a non-split response comes back as a single chunk;
		/// for example "OK\nabc" with check on yields "abc".
		/// </summary>
		public byte[] Connect (string url, byte[] send, bool check)
		{
			return Connect(url, send, check, false)[0];
		}
		
		public byte[][] Connect (string url, byte[] send, bool check, bool split)
		{
			// Number of retries chosen so far; the 500 ms pause before the dialog applies only
			// from the second failure onward.
			int count = 0;
			byte[][] result;
			while (true)
			{
				try
				{
					result = _connect (url, send, check, split);
					break;
				}
				catch (Exception ex)
				{
					if (this.askRetry_)
					{
						String title = (!Language.Japanese()) ? "Connection" : "接続確認";
						String message = (!Language.Japanese()) ? "Failure to network connection. \nOr radio waves do not, there is a possibility that the communication is not permitted." : "ネットワーク接続に失敗しました。\n電波が無いか、通信が許可されていない可能性があります。";
						String buttons = (!Language.Japanese()) ? "Retry,Cancel" : "再接続,中止";
						if (count > 0)
						{
							JThread.Sleep(500L);
						}
						Dialog dialog = new Dialog(3, title);
						dialog.SetText(message);
						dialog.SetButtons(buttons.Split(new char[]{','}));
						int ans = dialog.Show();
						// An answer of 4 repeats the whole request. Any other answer, or a failure
						// not flagged for retry, rethrows the exception.
						if (ans == 4)
						{
							count ++;
							continue;
						}
					}
					
					throw ex;
				}
			}
			
			return result;
		}
		
		private byte[][] _connect (string url, byte[] send, bool check, bool split)
		{
			// Cleared first, so a failure on the license path, or a flag left over from an earlier
			// call, never brings up the retry dialog.
			this.askRetry_ = false;

			// URLs containing get_score.php are answered locally with a fixed OK body. No request
			// is made and the error fields keep their earlier values.
			if (url.IndexOf("get_score.php") != -1)
			{
				return new byte[][] { StringEx.GetBytes("OK\n0,0") };
			}
			
			
			this.interrupted_ = false;
			this.errorCode_ = 0;
			this.errorText_ = null;
			this.errorTextOrg_ = null;
			this.errorUrl_ = null;
			this.error_ = null;
			byte[][] recv = null;
			int totalSize = 0;
			int recvSize = 0;
			
			// For regist.php no request is made at all. When registration is disabled, or the
			// license check returns 0, the fixed body is returned; any other check result fills in
			// the error code and text, then throws.
			if (url.IndexOf("regist.php") != -1)
			{
				if (! Config.REGIST_ENABLE)
				{
					return new byte[][] { StringEx.GetBytes("1\n100") };
				}

				int authCode = BririlinPlugin.LicenseCheck ();
				if (authCode == 0)
				{
					return new byte[][] { StringEx.GetBytes("1\n100") };
				}
				else
				{
					// Auth code 4 maps to error -98, codes 5 and 257 map to -99, and every other
					// code maps to -1. Each message is two translated lines joined by a newline.
					switch (authCode)
					{
						case 4:
							this.errorCode_ = -98;
							this.errorText_ = Language.TranslateText("サーバーエラーが発生しました。", true);
							this.errorText_ += "\n";
							this.errorText_ += Language.TranslateText("認証に失敗しました。購入時のアカウントを設定し、電波状態を確認してください。", true);
							break;
						case 5:
						case 257:
							this.errorCode_ = -99;
							this.errorText_ = Language.TranslateText("通信を許可し電波状態を確認して下さい。", true);
							this.errorText_ += "\n";
							this.errorText_ += Language.TranslateText("認証に失敗しました。購入時のアカウントを設定し、電波状態を確認してください。", true);
							break;
						case 1:
						default:
							this.errorCode_ = -1;
							this.errorText_ = Language.TranslateText("認証に失敗しました。", true);
							this.errorText_ += "\n";
							this.errorText_ += Language.TranslateText("購入時のアカウントを設定し、電波状態を確認してください。", true);
							break;
					}
					
					// Unless BUILD_TYPE is 2, a tab and a language-specific FAQ link are appended
					// to the message.
					if (this.errorText_ != null && Config.BUILD_TYPE != 2)
					{
						if (Language.Japanese())
						{
							this.errorText_ += "\thttp://support.example/android/faq.html#licence";
						}
						else
						{
							this.errorText_ += "\thttp://support.example/android/en/faq.html#licence";
						}
					}
					
					this.errorTextOrg_ = this.errorText_;
					throw new IOException();
				}
			}
			
			// Removes every occurrence of the marker token before the URL is used.
			while (true)
			{
				int index = url.IndexOf("NULLGWDOCOMO");
				if (index == -1)
				{
					break;
				}
				url = url.Remove(index, "NULLGWDOCOMO".Length);
			}
			// The _ts parameter makes each URL unique; it is joined with & when the URL already
			// has a query.
			if (url.Contains("?"))
			{
				url = url + "&" + this.GetTimeStampParam();
			}
			else
			{
				url = url + "?" + this.GetTimeStampParam();
			}
			
			if (Config.TRACE_URL && Config.PRINT)
			{
				Log.Info("[URL] " + url, null);
			}
			
			// With POST_MARK on, a fixed integer is written after the request body before it is
			// sent.
			if (send != null && Config.POST_MARK)
			{
				ByteArrayOutputStream send_stream = new ByteArrayOutputStream ();
				StreamUtil.Write (send_stream, send);
				StreamUtil.WriteInt (send_stream, 1234567890);
				send = send_stream.ToByteArray ();
			}

			ByteArrayInputStream bais = null;
			try
			{
				int timeout = 60 * 1000;
				long begin = JSystem.CurrentTimeMillis ();
				this.http_ = (WWW)IApplication.GetCurrentApp().RunOnUiThread(
					(IApplication.UIMethod)(()=>{
						return (send != null) ? new WWW(url, send) : new WWW(url);
					}), true);
				// Polls every 10 ms, and each check of http_ runs inside a UI-thread call. On
				// timeout the request is disposed and set to null, which the evaluation below
				// reads as a timeout.
				while (true)
				{
					bool finished = (bool)IApplication.GetCurrentApp().RunOnUiThread(
						(IApplication.UIMethod)(()=>{
							if (this.http_ == null)
							{
								return true;
							}
							if (this.http_.isDone)
							{
								return true;
							}
							if ((JSystem.CurrentTimeMillis() - begin) >= timeout)
							{
								this.http_.Dispose ();
								this.http_ = null;
								return true;
							}
							return false;
						}), true);
					if (finished)
					{
						break;
					}
					JThread.Sleep(10L);
				}
				// The evaluation runs on the UI thread and reports failure through error_ instead
				// of throwing; the check after it rethrows.
				IApplication.GetCurrentApp().RunOnUiThread(
					(System.Threading.ThreadStart)(()=>{
						if (this.interrupted_)
						{
							this.error_ = new System.Threading.ThreadInterruptedException("interrupted");
							this.askRetry_ = false;
						}
						else if (this.http_ == null)
						{
							this.error_ = new IOException("timeout");
							this.askRetry_ = this.IsRetryEnable;
						}
						else if (! string.IsNullOrEmpty(this.http_.error))
						{
								this.error_ = new IOException(this.http_.error);
								this.askRetry_ = this.IsRetryEnable;
						}
						else
						{
						byte[] data = this.http_.bytes;

						totalSize = data.Length;
						bais = new ByteArrayInputStream(data);
						
						if (check)
						{
							// With check on, the first two bytes must be 'O' and 'K', and a third
							// byte, if present, is skipped as the line end. A body shorter than 2
							// bytes fails with "response N bytes".
							if (2 <= totalSize)
							{
								sbyte b1 = StreamUtil.ReadByte (bais);
								sbyte b2 = StreamUtil.ReadByte (bais);
								recvSize += 2;
								if (3 <= totalSize)
								{
									// last byte
									StreamUtil.ReadByte (bais);
									recvSize += 1;
								}
								if (b1 != 'O' || b2 != 'K')
								{
									try
									{
										errorTextOrg_ = System.Text.Encoding.UTF8.GetString(data);
									}
									catch (System.Exception ex)
									{
									}

									// After the header, the error body has a numeric code on line
									// one and text on line two, where | marks a line break. For
									// example, "NG\n12\nBad|input" gives code 12 and text
									// "Bad\ninput".
									byte[] array = StreamUtil.Read (bais, totalSize - recvSize);
									string str = System.Text.Encoding.UTF8.GetString(array);

									string[] strs = StringUtil.Split (str, "\n");
									try
									{
										if (0 < strs.Length)
										{
											this.errorCode_ = JInteger.ParseInt (strs [0]);
										}
										if (1 < strs.Length)
										{
											this.errorText_ = strs [1].Replace ('|', '\n');
										}
									}
									catch (System.Exception ex)
									{
										// When the code can't be parsed, the error becomes -98.
										// The whole remainder becomes the text, with angle
										// brackets turned into parentheses and newlines into
										// spaces.
										this.errorCode_ = -98;
										this.errorText_ = str;
										this.errorText_ = StringUtil.Replace (this.errorText_, "<", "(");
										this.errorText_ = StringUtil.Replace (this.errorText_, ">", ")");
										this.errorText_ = StringUtil.Replace (this.errorText_, "\n", " ");
									}
									if (Config.PRINT)
									{
										Log.Info("Http\t\t[error]" + this.errorCode_ + ":" + this.errorText_, null);
									}
									this.error_ = new IOException ();
									return;
								}
							}
							else
							{
								this.error_ = new IOException ("response " + totalSize + " bytes");
								return;
							}
						}

						// In split mode each chunk is preceded by a length read with
						// StreamUtil.ReadInt, and a negative length or one that runs past the end
						// fails. Otherwise the rest of the body becomes a single chunk.
						Vector v = new Vector ();
						while (recvSize < totalSize)
						{
							int len = (totalSize - recvSize);
							if (split)
							{
								len = StreamUtil.ReadInt (bais);
								recvSize += 4;
								if (len < 0 || len > totalSize - recvSize)
								{
									this.error_ = new IOException ("response " + totalSize + " bytes");
									return;
								}
							}
							byte[] data2 = StreamUtil.Read (bais, len);
							v.AddElement (data2);
							recvSize += data2.Length;
						}

						// No bytes remain after the header. The array shape is {0, 0} in split
						// mode and {1, 0} otherwise; the single-result Connect overload reads
						// element [0].
						if (v.Size () == 0)
						{
							if (split)
							{
								recv = JTool.MakeArray<byte[][]> (new int[] { 0, 0 });
							}
							else
							{
								recv = JTool.MakeArray<byte[][]> (new int[] { 1, 0 });
							}
						}
						else
						{
							recv = new byte[v.Size ()][];
						}
						for (int idx = 0; idx < v.Size (); idx++)
						{
							recv [idx] = (byte[])v.ElementAt (idx);
						}
						}
					}), true);

				if (this.error_ != null)
				{
					throw (this.error_);
				}
			}
			catch (Exception ex)
			{
				// The recorded URL includes the _ts parameter. The code defaults to -98 when
				// nothing more specific was set.
				this.errorUrl_ = url;
				if (this.errorCode_ == 0)
				{
					this.errorCode_ = -98;
				}
				throw (ex);
			}
			finally
			{
				// Runs on success and on failure. The stream is closed, any remaining request is
				// disposed on the UI thread, and http_ ends as null.
				if (bais != null)
				{
					try
					{
						bais.Close ();
					}
					catch (Exception)
					{
					}
				}
				bais = null;
				if (this.http_ != null)
				{
					IApplication.GetCurrentApp().RunOnUiThread(
						(System.Threading.ThreadStart)(()=>{
							try
							{
								this.http_.Dispose ();
							}
							catch (Exception)
							{
							}
						}), true);
				}
				this.http_ = null;
			}

			return recv;
		}
		
		/// <summary>
		/// Flags the abort, then disposes and drops the request so the polling loop sees null and
		/// stops. Exceptions from disposing are ignored; the code is set to -98 and the URL is
		/// cleared.
		/// </summary>
		public void Interrupt ()
		{
			try
			{
				this.interrupted_ = true;
				this.http_.Dispose ();
			}
			catch (Exception e)
			{
			}
			finally
			{
				this.http_ = null;
				this.errorCode_ = -98;
				this.errorUrl_ = null;
			}
		}
		
		public bool IsConnect ()
		{
			return this.http_ != null;
		}

		public int GetErrorCode ()
		{
			return this.errorCode_;
		}
		
		public string GetErrorText ()
		{
			if (errorText_ == null)
			{
				// With no parsed text, returns a generic localized message about allowing network
				// access, which uses <br> as its line break.
				return(!Language.Japanese()) ? "Make sure to allow connection to network and<br>check your signal quality." : Language.TranslateText("通信を許可し電波状況<br>を確認して下さい", true);
			}
			return errorText_;
		}
		public string GetErrorText2 ()
		{
			return this.errorTextOrg_;
		}

		public string GetErrorUrl ()
		{
			return this.errorUrl_;
		}

		/// <summary>
		/// Each Pop method reads the value and then clears it. PopErrorText still returns the
		/// default message when no text was set.
		/// </summary>
		public int PopErrorCode ()
		{
			int code = GetErrorCode ();
			this.errorCode_ = 0;
			return code;
		}
		
		public string PopErrorText ()
		{
			string text = GetErrorText ();
			this.errorText_ = null;
			return text;
		}
		
		public string PopErrorUrl ()
		{
			string url = GetErrorUrl ();
			this.errorUrl_ = null;
			return url;
		}

		/// <summary>
		/// Builds "_ts=" followed by year, month, day, hour, minute and second from ClockTime. Each
		/// part after the year is zero-padded to two digits, and the zero-based calendar month is
		/// shifted, so MONTH 2 becomes "03".
		/// </summary>
		private string GetTimeStampParam ()
		{
			JCalendar calendar = JCalendar.GetInstance();
			calendar.SetTimeInMillis (ClockTime.GetTime());
			string year   = String.Empty + calendar.Get (java.util.JCalendar.YEAR);
			string month  = String.Empty + (calendar.Get (java.util.JCalendar.MONTH) + 1);
			string day    = String.Empty + calendar.Get (java.util.JCalendar.DATE);
			string hour   = String.Empty + calendar.Get (java.util.JCalendar.HOUR_OF_DAY);
			string min    = String.Empty + calendar.Get (java.util.JCalendar.MINUTE);
			string sec    = String.Empty + calendar.Get (java.util.JCalendar.SECOND);
			
			if (month.Length == 1) month = "0" + month;
			if (day.Length == 1) day = "0" + day;
			if (hour.Length == 1) hour = "0" + hour;
			if (min.Length == 1) min = "0" + min;
			if (sec.Length == 1) sec = "0" + sec;
			
			string str = "_ts=" + year + month + day + hour + min + sec;
			return str;
		}

		/// <summary>
		/// Read by the UI-thread evaluation to decide whether a timeout or transport error should
		/// offer a retry.
		/// </summary>
		internal bool IsRetryEnable { get; set; }
	}
}
