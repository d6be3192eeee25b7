/*
 * Carries a signing result: the signer, title-cased text, source form id, and the form ids that
 * OnSignatureCacheChanged checks.
 */
using System;
using System.Collections;

namespace Pririvia.FormFillerControls
{
    public class SignatureChangedEventArgs : EventArgs
    {
        public FormFillerSignature.SignerType Signer;
        public string SignatureText;
        public string FormObjectID;
        public ArrayList ParentChildFormIDs;

        public SignatureChangedEventArgs()
        {
        }
    }
}
