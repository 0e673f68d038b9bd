namespace NORBENIA.IAP.Validate.Storage {
    /// <summary>
    /// Holds no instance state; callers read the certificate through the static field.
    /// </summary>
    public class CertificateClient {
        // PKCS#12 client certificate bytes; supply the real certificate at build time.
        public static byte[] bytes = new byte[] {
        };
    }
}
