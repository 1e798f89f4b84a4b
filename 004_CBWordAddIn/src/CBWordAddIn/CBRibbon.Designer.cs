namespace CBWordAddIn {
    partial class CBRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public CBRibbon()
            : base(Globals.Factory.GetRibbonFactory()) {
            InitializeComponent();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.tabHome = this.Factory.CreateRibbonTab();
            this.grpHome = this.Factory.CreateRibbonGroup();
            this.button1 = this.Factory.CreateRibbonButton();
            this.homeSaveDoc = this.Factory.CreateRibbonButton();
            this.homeBillingEntry = this.Factory.CreateRibbonButton();
            this.homeSettings = this.Factory.CreateRibbonButton();
            this.tabTorlaro = this.Factory.CreateRibbonTab();
            this.grpDocuments = this.Factory.CreateRibbonGroup();
            this.btnOpenDoc = this.Factory.CreateRibbonButton();
            this.btnSave = this.Factory.CreateRibbonButton();
            this.btnSaveAsDoc = this.Factory.CreateRibbonButton();
            this.btnProperties = this.Factory.CreateRibbonButton();
            this.grpTime = this.Factory.CreateRibbonGroup();
            this.btnTimeEntry = this.Factory.CreateRibbonButton();
            this.lblTimer = this.Factory.CreateRibbonLabel();
            this.grpGeneral = this.Factory.CreateRibbonGroup();
            this.btnSettings = this.Factory.CreateRibbonButton();
            this.btnHelp = this.Factory.CreateRibbonButton();
            this.tabMailMerge = this.Factory.CreateRibbonTab();
            this.grpTemplates = this.Factory.CreateRibbonGroup();
            this.btnOpenTemplate = this.Factory.CreateRibbonButton();
            this.btnSaveTemplate = this.Factory.CreateRibbonButton();
            this.btnSaveAsTemplate = this.Factory.CreateRibbonButton();
            this.grpFields = this.Factory.CreateRibbonGroup();
            this.ItemTypesGallery = this.Factory.CreateRibbonGallery();
            this.FieldsGallery = this.Factory.CreateRibbonGallery();
            this.btnFieldProperties = this.Factory.CreateRibbonButton();
            this.btnRemove = this.Factory.CreateRibbonButton();
            this.btnReset = this.Factory.CreateRibbonButton();
            this.grpMergeSettings = this.Factory.CreateRibbonGroup();
            this.btnSettings2 = this.Factory.CreateRibbonButton();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            // 
            // tabHome
            // 
            this.tabHome.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tabHome.ControlId.OfficeId = "TabHome";
            this.tabHome.Groups.Add(this.grpHome);
            this.tabHome.Label = "Home";
            this.tabHome.Name = "tabHome";
            // 
            // grpHome
            // 
            this.grpHome.Items.Add(this.button1);
            this.grpHome.Items.Add(this.homeSaveDoc);
            this.grpHome.Items.Add(this.homeBillingEntry);
            this.grpHome.Items.Add(this.homeSettings);
            this.grpHome.Label = "Torlaro";
            this.grpHome.Name = "grpHome";
            // 
            // button1
            // 
            this.button1.Label = "Open";
            this.button1.Name = "button1";
            this.button1.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.button1_Click);
            // 
            // homeSaveDoc
            // 
            this.homeSaveDoc.Label = "Save As";
            this.homeSaveDoc.Name = "homeSaveDoc";
            this.homeSaveDoc.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.homeSaveDoc_Click);
            // 
            // homeBillingEntry
            // 
            this.homeBillingEntry.Label = "Time Entry";
            this.homeBillingEntry.Name = "homeBillingEntry";
            this.homeBillingEntry.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.homeBillingEntry_Click);
            // 
            // homeSettings
            // 
            this.homeSettings.Label = "Settings";
            this.homeSettings.Name = "homeSettings";
            this.homeSettings.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.homeSettings_Click);
            // 
            // tabTorlaro
            // 
            this.tabTorlaro.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tabTorlaro.ControlId.OfficeId = "TabTorlaro";
            this.tabTorlaro.Groups.Add(this.grpDocuments);
            this.tabTorlaro.Groups.Add(this.grpTime);
            this.tabTorlaro.Groups.Add(this.grpGeneral);
            this.tabTorlaro.Label = "Torlaro";
            this.tabTorlaro.Name = "tabTorlaro";
            // 
            // grpDocuments
            // 
            this.grpDocuments.Items.Add(this.btnOpenDoc);
            this.grpDocuments.Items.Add(this.btnSave);
            this.grpDocuments.Items.Add(this.btnSaveAsDoc);
            this.grpDocuments.Items.Add(this.btnProperties);
            this.grpDocuments.Label = "Documents";
            this.grpDocuments.Name = "grpDocuments";
            // 
            // btnOpenDoc
            // 
            this.btnOpenDoc.Label = "Open";
            this.btnOpenDoc.Name = "btnOpenDoc";
            this.btnOpenDoc.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnOpenDoc_Click);
            // 
            // btnSave
            // 
            this.btnSave.Label = "Save";
            this.btnSave.Name = "btnSave";
            this.btnSave.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSave_Click);
            // 
            // btnSaveAsDoc
            // 
            this.btnSaveAsDoc.Label = "Save As";
            this.btnSaveAsDoc.Name = "btnSaveAsDoc";
            this.btnSaveAsDoc.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSaveAsDoc_Click);
            // 
            // btnProperties
            // 
            this.btnProperties.Label = "Properties";
            this.btnProperties.Name = "btnProperties";
            this.btnProperties.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnProperties_Click);
            // 
            // grpTime
            // 
            this.grpTime.Items.Add(this.btnTimeEntry);
            this.grpTime.Items.Add(this.lblTimer);
            this.grpTime.Label = "Time";
            this.grpTime.Name = "grpTime";
            // 
            // btnTimeEntry
            // 
            this.btnTimeEntry.Label = "Time Entry";
            this.btnTimeEntry.Name = "btnTimeEntry";
            this.btnTimeEntry.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnTimeEntry_Click);
            // 
            // lblTimer
            // 
            this.lblTimer.Label = "Editing Time: 00:00";
            this.lblTimer.Name = "lblTimer";
            // 
            // grpGeneral
            // 
            this.grpGeneral.Items.Add(this.btnSettings);
            this.grpGeneral.Items.Add(this.btnHelp);
            this.grpGeneral.Label = "General";
            this.grpGeneral.Name = "grpGeneral";
            // 
            // btnSettings
            // 
            this.btnSettings.Label = "Settings";
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSettings_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Label = "Help";
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnHelp_Click);
            // 
            // tabMailMerge
            // 
            this.tabMailMerge.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tabMailMerge.ControlId.OfficeId = "TabMailMerge";
            this.tabMailMerge.Groups.Add(this.grpTemplates);
            this.tabMailMerge.Groups.Add(this.grpFields);
            this.tabMailMerge.Groups.Add(this.grpMergeSettings);
            this.tabMailMerge.Label = "Mail Merge";
            this.tabMailMerge.Name = "tabMailMerge";
            // 
            // grpTemplates
            // 
            this.grpTemplates.Items.Add(this.btnOpenTemplate);
            this.grpTemplates.Items.Add(this.btnSaveTemplate);
            this.grpTemplates.Items.Add(this.btnSaveAsTemplate);
            this.grpTemplates.Label = "Templates";
            this.grpTemplates.Name = "grpTemplates";
            // 
            // btnOpenTemplate
            // 
            this.btnOpenTemplate.Label = "Open Template";
            this.btnOpenTemplate.Name = "btnOpenTemplate";
            this.btnOpenTemplate.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnOpenTemplate_Click);
            // 
            // btnSaveTemplate
            // 
            this.btnSaveTemplate.Label = "Save Template";
            this.btnSaveTemplate.Name = "btnSaveTemplate";
            this.btnSaveTemplate.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSaveTemplate_Click);
            // 
            // btnSaveAsTemplate
            // 
            this.btnSaveAsTemplate.Label = "Save Template As";
            this.btnSaveAsTemplate.Name = "btnSaveAsTemplate";
            this.btnSaveAsTemplate.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSaveAsTemplate_Click);
            // 
            // grpFields
            // 
            this.grpFields.Items.Add(this.ItemTypesGallery);
            this.grpFields.Items.Add(this.FieldsGallery);
            this.grpFields.Items.Add(this.btnFieldProperties);
            this.grpFields.Items.Add(this.btnRemove);
            this.grpFields.Items.Add(this.btnReset);
            this.grpFields.Label = "Fields";
            this.grpFields.Name = "grpFields";
            // 
            // ItemTypesGallery
            // 
            this.ItemTypesGallery.Label = "Select Item Type";
            this.ItemTypesGallery.Name = "ItemTypesGallery";
            this.ItemTypesGallery.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ItemTypesGallery_Click);
            this.ItemTypesGallery.ItemsLoading += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ItemTypesGallery_ItemsLoading);
            // 
            // FieldsGallery
            // 
            this.FieldsGallery.Label = "Insert Field";
            this.FieldsGallery.Name = "FieldsGallery";
            this.FieldsGallery.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FieldsGallery_Click);
            this.FieldsGallery.ItemsLoading += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FieldsGallery_ItemsLoading);
            // 
            // btnFieldProperties
            // 
            this.btnFieldProperties.Label = "Field Properties";
            this.btnFieldProperties.Name = "btnFieldProperties";
            this.btnFieldProperties.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnFieldProperties_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Label = "Remove Fields";
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnRemove_Click);
            // 
            // btnReset
            // 
            this.btnReset.Label = "Reset Item Type";
            this.btnReset.Name = "btnReset";
            this.btnReset.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnReset_Click);
            // 
            // grpMergeSettings
            // 
            this.grpMergeSettings.Items.Add(this.btnSettings2);
            this.grpMergeSettings.Label = "Settings";
            this.grpMergeSettings.Name = "grpMergeSettings";
            // 
            // btnSettings2
            // 
            this.btnSettings2.Label = "Settings";
            this.btnSettings2.Name = "btnSettings2";
            this.btnSettings2.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSettings2_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // CBRibbon
            // 
            this.Name = "CBRibbon";
            this.RibbonType = "Microsoft.Word.Document";
            this.Tabs.Add(this.tabHome);
            this.Tabs.Add(this.tabTorlaro);
            this.Tabs.Add(this.tabMailMerge);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.CBRibbon_Load);
        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tabHome;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpHome;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton button1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton homeSaveDoc;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton homeBillingEntry;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton homeSettings;
        internal Microsoft.Office.Tools.Ribbon.RibbonTab tabTorlaro;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpDocuments;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnOpenDoc;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSave;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSaveAsDoc;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnProperties;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpTime;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnTimeEntry;
        internal Microsoft.Office.Tools.Ribbon.RibbonLabel lblTimer;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpGeneral;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSettings;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnHelp;
        internal Microsoft.Office.Tools.Ribbon.RibbonTab tabMailMerge;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpTemplates;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnOpenTemplate;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSaveTemplate;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSaveAsTemplate;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpFields;
        internal Microsoft.Office.Tools.Ribbon.RibbonGallery ItemTypesGallery;
        internal Microsoft.Office.Tools.Ribbon.RibbonGallery FieldsGallery;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnFieldProperties;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnRemove;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnReset;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpMergeSettings;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSettings2;
        private System.Windows.Forms.Timer timer1;
    }

    partial class ThisRibbonCollection {
        internal CBRibbon CBRibbon1 {
            get { return this.GetRibbon<CBRibbon>(); }
        }
    }
}
