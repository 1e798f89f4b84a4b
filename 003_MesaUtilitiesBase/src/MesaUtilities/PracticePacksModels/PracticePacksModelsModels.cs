/*
 * Declares one empty model class for practice pack export requirements.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities.PracticePacksModels
{
    public class PracticePacksExportRequirementsModel
    {
    }
}
