/*
 * A validator is given the detection methods to try and reports the EEA status asynchronously
 * through a callback.
 */
using System;
using System.Collections.Generic;

namespace EasyMobile.Internal.Privacy
{
    internal interface IPlatformEEARegionValidator
    {
        void ValidateEEARegionStatus(List<EEARegionValidationMethods> methods, Action<EEARegionStatus> callback);
    }
}
