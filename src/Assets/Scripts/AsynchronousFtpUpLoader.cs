/*
 * Uploads one local file to an FTP server over SSL without blocking the caller. Upload builds the
 * request and returns an FtpState at once. EndGetStreamCallback then copies the file into the
 * request stream in 2048-byte chunks, reports the running byte count, and starts
 * EndGetResponseCallback, which records the server's status text. Both callbacks store any
 * exception on the shared FtpState instead of throwing, so the caller checks StatusDescription or
 * OperationException on it.
 */
using System;
using System.Net;
using System.IO;

public class FtpState{
    private FtpWebRequest request;
    private string fileName;
    private Exception operationException = null;
    private UploadStepDelegate uploadProgressDelegate;
    private string status;

    public FtpState() {
    }

    public FtpWebRequest Request {
        get { return request; }
        set { request = value; }
    }
    public string FileName {
        get { return fileName; }
        set { fileName = value; }
    }
    public Exception OperationException {
        get { return operationException; }
        set { operationException = value; }
    }
    public string StatusDescription {
        get { return status; }
        set { status = value; }
    }
    public UploadStepDelegate StepProgressDelegate {
        get { return uploadProgressDelegate; }
        set { uploadProgressDelegate = value; }
    }
}

/// <summary>
/// File upload Ftp
/// </summary>
public class AsynchronousFtpUpLoader{
    private FtpWebRequest request;
    private FtpState state;

    public AsynchronousFtpUpLoader() {
    }

    public FtpState State {
        get { return state; }
    }

    /// <summary>
    /// Aborts the request set by the latest Upload call, so Upload must run first.
    /// </summary>
    public void Stop() {
        request.Abort();
    }

    public FtpState Upload(
        string _file, string _uri,
        string _account, string _pass, UploadStepDelegate _stepDelegate)
    {
        state = new FtpState();
        request = (FtpWebRequest)WebRequest.Create(new Uri(_uri + "/" + Path.GetFileName(_file)));
        request.Method = WebRequestMethods.Ftp.UploadFile;

        request.Credentials = new NetworkCredential(_account, _pass);
        request.EnableSsl = true;

        state.Request = request;
        state.FileName = _file;
        state.StepProgressDelegate = _stepDelegate;

        request.BeginGetRequestStream(
        new AsyncCallback(EndGetStreamCallback),
        state);

        return state;
    }

    private void EndGetStreamCallback(IAsyncResult ar) {
        FtpState state = (FtpState)ar.AsyncState;
        Stream requestStream = null;

        try {
            requestStream = state.Request.EndGetRequestStream(ar);

            const int buffLength = 2048;
            byte[] buff = new byte[buffLength];
            int contentLen;
            int _totalLen = 0;
            using (FileStream fs = File.OpenRead(state.FileName)) {
                do {
                    // For a 5000-byte file, the reads return 2048, 2048, 904 and then 0. The
                    // delegate gets 2048, 4096, 5000 and 5000, because the final empty pass still
                    // reports.
                    contentLen = fs.Read(buff, 0, buffLength);
                    requestStream.Write(buff, 0, contentLen);
                    _totalLen += contentLen;
                    // Chase progress bar
                    if (state.StepProgressDelegate != null) {
                        state.StepProgressDelegate(_totalLen);
                    }
                } while (contentLen != 0);

                requestStream.Close();
                // The response is only requested after the request stream is closed, once the
                // whole file has been written.
                state.Request.BeginGetResponse(new AsyncCallback(EndGetResponseCallback), state);
            }
        } catch (Exception e) {
            state.OperationException = e;
        }
    }

    private void EndGetResponseCallback(IAsyncResult ar) {
        FtpState state = (FtpState)ar.AsyncState;
        FtpWebResponse response = null;
        try {
            response = (FtpWebResponse)state.Request.EndGetResponse(ar);
            response.Close();
            // The status text stays null if EndGetResponse throws.
            state.StatusDescription = response.StatusDescription;
        } catch (Exception e) {
            state.OperationException = e;          
        }
    }
}
