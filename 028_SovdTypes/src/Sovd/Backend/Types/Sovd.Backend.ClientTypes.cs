namespace Sovd.Backend.Types
{
    #region Client Interface

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface ISovdBackendClient
    {
        System.Threading.Tasks.Task<CertificateApplicationResponseIListBaseCertificateResponse> RequestAsync(string series, string number, CertificateApplicationRequest body);

        System.Threading.Tasks.Task<CertificateApplicationResponseIListBaseCertificateResponse> RequestAsync(string series, string number, CertificateApplicationRequest body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<CertificateRetrievalResponseIListBaseCertificateResponse> RetrieveAsync(string series, string number, CertificateRetrievalRequest body);

        System.Threading.Tasks.Task<CertificateRetrievalResponseIListBaseCertificateResponse> RetrieveAsync(string series, string number, CertificateRetrievalRequest body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<CertificateAcknowledgementResponseIListBaseCertificateResponse> AcknowledgeAsync(string series, string number, CertificateAcknowledgementRequest body);

        System.Threading.Tasks.Task<CertificateAcknowledgementResponseIListBaseCertificateResponse> AcknowledgeAsync(string series, string number, CertificateAcknowledgementRequest body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<CertificateCheckResponseBaseCertificateResponse> CheckAsync(string series, string number, CertificateCheckRequest body);

        System.Threading.Tasks.Task<CertificateCheckResponseBaseCertificateResponse> CheckAsync(string series, string number, CertificateCheckRequest body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<DiagnosticPortResponse> DiagnosticsAsync(string series, string number, DiagnosticPortRequest body);

        System.Threading.Tasks.Task<DiagnosticPortResponse> DiagnosticsAsync(string series, string number, DiagnosticPortRequest body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task PublickeyAsync(string series, string number);

        System.Threading.Tasks.Task PublickeyAsync(string series, string number, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<SovdTokenResponse> TokenAsync(int? expiresInSeconds, string series, string number);

        System.Threading.Tasks.Task<SovdTokenResponse> TokenAsync(int? expiresInSeconds, string series, string number, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<VoidPublicationResponse> VoidAsync(string series, string number);

        System.Threading.Tasks.Task<VoidPublicationResponse> VoidAsync(string series, string number, System.Threading.CancellationToken cancellationToken);

    }
    
    #endregion
}
