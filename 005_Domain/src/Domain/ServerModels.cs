/*
 * Declares three domain types, none of which holds any members here.
 */
using System;
using System.Collections.Generic;

namespace Domain
{
    public class BillingSettings
    {
    }

    public class CBObjectForm
    {
    }

    public class FileSystemSettingsModel
    {
    }
}
