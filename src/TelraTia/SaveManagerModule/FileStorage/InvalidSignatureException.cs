/*
 * Carries both signatures and the JSON they were checked against, so a handler can log or inspect
 * the mismatch. The message shows each signature as Base64.
 */
using System;

namespace TelraTia.SaveManagerModule.FileStorage
{
    /// <summary>
    /// Thrown when a signed file's content does not match its embedded signature.
    /// </summary>
    public class InvalidSignatureException : Exception
    {
        #region Constructors

        /// <summary>
        /// The message names the embedded signature first and the computed one second.
        /// </summary>
        public InvalidSignatureException(byte[] computedSignature, byte[] embeddedSignature, string json)
            : base(string.Format("The file's signature ({0}) does not match its content ({1})", ToBase64(embeddedSignature), ToBase64(computedSignature)))
        {
            ComputedSignature = computedSignature;
            EmbeddedSignature = embeddedSignature;
            Json = json;
        }

        #endregion

        #region Properties

        public byte[] ComputedSignature { get; private set; }

        public byte[] EmbeddedSignature { get; private set; }

        public string Json { get; private set; }

        #endregion

        #region Private methods

        /// <summary>
        /// A null signature shows as "none", because Convert.ToBase64String would throw on null.
        /// </summary>
        private static string ToBase64(byte[] signature)
        {
            return signature == null ? "none" : Convert.ToBase64String(signature);
        }

        #endregion
    }
}
