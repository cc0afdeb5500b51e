/*
 * Always throws STFException; setters that exist only for XML serialization call it to refuse
 * writes.
 */
using Keysight.STF.Type;

namespace Keysight.STF.Utilities
{
    public static class GeneralExceptionMsg
    {
        public static void InvalidSetPropertyUsage()
        {
            throw new STFException("Calling Set on this property is not allowed -- it is only present for XML serialization");
        }
    }
}
