/*
 * Pairs one Study, in response, with an untyped err value.
 */
using System;

namespace VALDATOR.ExaTrans.WinApp
{
    public class StudyRoot
    {
        public Object err { get; set; }

        public Study response { get; set; }
    }
}
