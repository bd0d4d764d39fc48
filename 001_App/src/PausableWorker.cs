/*
 * Extends BackgroundWorker with pause and cancel flags that the work loop checks through
 * ReportIndentedMessage. Each call indents the message, stops on a cancel request, waits while
 * paused and then reports progress.
 */
using System.ComponentModel;
using System.Threading;

#region PausableWorker
   /// <summary>
   ///     Background worker that can be paused and cancelled and reports indented progress messages
   /// </summary>
   internal sealed partial class PausableWorker : BackgroundWorker {
       #region Field

       /// <summary>
       /// Both flags are set through the public setters and read back on the worker thread at each
       /// report.
       /// </summary>
       private bool isPaused;
       private bool isCancelRequested;

       #endregion

       #region Constructor

       internal PausableWorker() {
       }

       #endregion

       #region Method

       public bool IsPaused() {
           return isPaused;
       }

       public void SetPaused(bool b) {
           isPaused = b;
       }

       public bool IsCancelRequested() {
           return isCancelRequested;
       }

       public void SetCancelRequested(bool b) {
           isCancelRequested = b;
       }

       // Worker process
       internal bool ReportIndentedMessage(string content, int indentLength, bool isDebug) {
           // Set indent
           string indent = string.Empty;
           // With indentLength 3 the indent unit is appended three times; zero or a negative
           // length leaves no indent.
           for (int i = 0; i < indentLength; i++) {
               indent += StringDecoder.GetString(994813808);
           }


           // Out of service
           if (IsCancelRequested()) {
               // Cancellation reports with progress value 2 instead of 0 and returns false so the
               // caller can stop its work.
               ReportProgress(2, new LabelState(indent + StringDecoder.GetString(994813703), isDebug));
               return false;
           }


           // this thread suspend
           while (IsPaused()) { Thread.Sleep(100); }

           // Running
           if (content != null && content != string.Empty) {
               // Null or empty content reports nothing, but the call still waits out any pause and
               // returns true.
               ReportProgress(0, new LabelState(indent + content, isDebug));
           }
           return true;
       }

       #endregion
   }
#endregion
