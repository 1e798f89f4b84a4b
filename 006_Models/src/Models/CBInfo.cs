namespace Models
{
    /// <summary>
    /// The CB settings of a site, loaded from its settings file: the settings of each page
    /// </summary>
    public class CBInfo
    {
        public JobOrderSearchSettings JobOrderSearchSettings { get; set; }

        /// <summary>
        /// Gives each page the settings the file left out, and their defaults
        /// </summary>
        public void SetMissingDefaultSettings()
        {
            if (JobOrderSearchSettings == null)
            {
                JobOrderSearchSettings = new JobOrderSearchSettings();
            }
            JobOrderSearchSettings.SetDefaultSettings();
        }
    }
}
