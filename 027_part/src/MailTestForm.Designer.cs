public partial class MailTestForm
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.PictureBox logoPictureBox;
    private System.Windows.Forms.TextBox receiveServerTextBox;
    private System.Windows.Forms.Label receiveServerLabel;
    private System.Windows.Forms.Button testConnectionButton;
    private System.Windows.Forms.TextBox receivePortTextBox;
    private System.Windows.Forms.Label receivePortLabel;
    private System.Windows.Forms.RichTextBox resultsTextBox;
    private System.Windows.Forms.Label resultsLabel;
    private System.Windows.Forms.GroupBox receiveGroupBox;
    private System.Windows.Forms.Label receiveModeLabel;
    private System.Windows.Forms.ComboBox receiveModeComboBox;
    private System.Windows.Forms.Label receiveUsernameLabel;
    private System.Windows.Forms.TextBox receivePasswordTextBox;
    private System.Windows.Forms.Label receivePasswordLabel;
    private System.Windows.Forms.TextBox receiveUsernameTextBox;
    private System.Windows.Forms.Label receiveSecurityLabel;
    private System.Windows.Forms.ComboBox receiveSecurityComboBox;
    private System.Windows.Forms.GroupBox sendGroupBox;
    private System.Windows.Forms.Label sendModeLabel;
    private System.Windows.Forms.ComboBox sendModeComboBox;
    private System.Windows.Forms.Label sendUsernameLabel;
    private System.Windows.Forms.TextBox sendPasswordTextBox;
    private System.Windows.Forms.Label sendPasswordLabel;
    private System.Windows.Forms.TextBox sendUsernameTextBox;
    private System.Windows.Forms.Label sendSecurityLabel;
    private System.Windows.Forms.ComboBox sendSecurityComboBox;
    private System.Windows.Forms.Label sendServerLabel;
    private System.Windows.Forms.TextBox sendServerTextBox;
    private System.Windows.Forms.Label sendPortLabel;
    private System.Windows.Forms.TextBox sendPortTextBox;
    private System.Windows.Forms.Button sendEmailButton;
    private System.Windows.Forms.TextBox sendBodyTextBox;
    private System.Windows.Forms.Label sendBodyLabel;
    private System.Windows.Forms.Label sendSubjectLabel;
    private System.Windows.Forms.Label sendToLabel;
    private System.Windows.Forms.TextBox sendToTextBox;
    private System.Windows.Forms.TextBox sendSubjectTextBox;
    private System.Windows.Forms.TextBox sendFromTextBox;
    private System.Windows.Forms.Label sendFromLabel;
    private System.Windows.Forms.CheckBox receiveLoginCheckBox;
    private System.Windows.Forms.CheckBox sendLoginCheckBox;
    private System.Windows.Forms.GroupBox templateGroupBox;
    private System.Windows.Forms.ComboBox templateComboBox;
    private System.Windows.Forms.Label sendGraphSecretLabel;
    private System.Windows.Forms.Label sendGraphTenantLabel;
    private System.Windows.Forms.Label sendGraphClientIdLabel;
    private System.Windows.Forms.TextBox sendGraphSecretTextBox;
    private System.Windows.Forms.TextBox sendGraphTenantTextBox;
    private System.Windows.Forms.TextBox sendGraphClientIdTextBox;
    private System.Windows.Forms.Label receiveGraphSecretLabel;
    private System.Windows.Forms.Label receiveGraphTenantLabel;
    private System.Windows.Forms.Label receiveGraphClientIdLabel;
    private System.Windows.Forms.TextBox receiveGraphSecretTextBox;
    private System.Windows.Forms.TextBox receiveGraphTenantTextBox;
    private System.Windows.Forms.TextBox receiveGraphClientIdTextBox;
    private System.Windows.Forms.TextBox receiveGraphMailboxTextBox;
    private System.Windows.Forms.Label receiveGraphMailboxLabel;
    private System.Windows.Forms.SplitContainer mainSplitContainer;
    private System.Windows.Forms.Panel controlPanel;
    private System.Windows.Forms.Label receiveCloudLabel;
    private System.Windows.Forms.ComboBox receiveCloudComboBox;
    private System.Windows.Forms.Label sendCloudLabel;
    private System.Windows.Forms.ComboBox sendCloudComboBox;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.logoPictureBox = new System.Windows.Forms.PictureBox();
        this.receiveServerTextBox = new System.Windows.Forms.TextBox();
        this.receiveServerLabel = new System.Windows.Forms.Label();
        this.testConnectionButton = new System.Windows.Forms.Button();
        this.receivePortTextBox = new System.Windows.Forms.TextBox();
        this.receivePortLabel = new System.Windows.Forms.Label();
        this.resultsTextBox = new System.Windows.Forms.RichTextBox();
        this.resultsLabel = new System.Windows.Forms.Label();
        this.receiveGroupBox = new System.Windows.Forms.GroupBox();
        this.receiveCloudLabel = new System.Windows.Forms.Label();
        this.receiveCloudComboBox = new System.Windows.Forms.ComboBox();
        this.receiveGraphMailboxTextBox = new System.Windows.Forms.TextBox();
        this.receiveGraphMailboxLabel = new System.Windows.Forms.Label();
        this.receiveGraphSecretLabel = new System.Windows.Forms.Label();
        this.receiveLoginCheckBox = new System.Windows.Forms.CheckBox();
        this.receiveGraphTenantLabel = new System.Windows.Forms.Label();
        this.receiveModeLabel = new System.Windows.Forms.Label();
        this.receiveGraphClientIdLabel = new System.Windows.Forms.Label();
        this.receiveGraphSecretTextBox = new System.Windows.Forms.TextBox();
        this.receiveModeComboBox = new System.Windows.Forms.ComboBox();
        this.receiveGraphTenantTextBox = new System.Windows.Forms.TextBox();
        this.receiveUsernameLabel = new System.Windows.Forms.Label();
        this.receiveGraphClientIdTextBox = new System.Windows.Forms.TextBox();
        this.receivePasswordTextBox = new System.Windows.Forms.TextBox();
        this.receivePasswordLabel = new System.Windows.Forms.Label();
        this.receiveUsernameTextBox = new System.Windows.Forms.TextBox();
        this.receiveSecurityLabel = new System.Windows.Forms.Label();
        this.receiveSecurityComboBox = new System.Windows.Forms.ComboBox();
        this.sendGroupBox = new System.Windows.Forms.GroupBox();
        this.sendCloudLabel = new System.Windows.Forms.Label();
        this.sendCloudComboBox = new System.Windows.Forms.ComboBox();
        this.sendGraphSecretLabel = new System.Windows.Forms.Label();
        this.sendLoginCheckBox = new System.Windows.Forms.CheckBox();
        this.sendEmailButton = new System.Windows.Forms.Button();
        this.sendGraphTenantLabel = new System.Windows.Forms.Label();
        this.sendBodyTextBox = new System.Windows.Forms.TextBox();
        this.sendBodyLabel = new System.Windows.Forms.Label();
        this.sendGraphClientIdLabel = new System.Windows.Forms.Label();
        this.sendSubjectLabel = new System.Windows.Forms.Label();
        this.sendGraphSecretTextBox = new System.Windows.Forms.TextBox();
        this.sendToLabel = new System.Windows.Forms.Label();
        this.sendToTextBox = new System.Windows.Forms.TextBox();
        this.sendGraphTenantTextBox = new System.Windows.Forms.TextBox();
        this.sendSubjectTextBox = new System.Windows.Forms.TextBox();
        this.sendFromTextBox = new System.Windows.Forms.TextBox();
        this.sendGraphClientIdTextBox = new System.Windows.Forms.TextBox();
        this.sendFromLabel = new System.Windows.Forms.Label();
        this.sendModeLabel = new System.Windows.Forms.Label();
        this.sendModeComboBox = new System.Windows.Forms.ComboBox();
        this.sendUsernameLabel = new System.Windows.Forms.Label();
        this.sendPasswordTextBox = new System.Windows.Forms.TextBox();
        this.sendPasswordLabel = new System.Windows.Forms.Label();
        this.sendUsernameTextBox = new System.Windows.Forms.TextBox();
        this.sendSecurityLabel = new System.Windows.Forms.Label();
        this.sendSecurityComboBox = new System.Windows.Forms.ComboBox();
        this.sendServerLabel = new System.Windows.Forms.Label();
        this.sendServerTextBox = new System.Windows.Forms.TextBox();
        this.sendPortLabel = new System.Windows.Forms.Label();
        this.sendPortTextBox = new System.Windows.Forms.TextBox();
        this.templateGroupBox = new System.Windows.Forms.GroupBox();
        this.templateComboBox = new System.Windows.Forms.ComboBox();
        this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
        this.controlPanel = new System.Windows.Forms.Panel();
        ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
        this.receiveGroupBox.SuspendLayout();
        this.sendGroupBox.SuspendLayout();
        this.templateGroupBox.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
        this.mainSplitContainer.Panel1.SuspendLayout();
        this.mainSplitContainer.Panel2.SuspendLayout();
        this.mainSplitContainer.SuspendLayout();
        this.controlPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // logoPictureBox
        // 
        this.logoPictureBox.BackColor = System.Drawing.Color.White;
        this.logoPictureBox.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.logoPictureBox.Image = ((System.Drawing.Image)(ResourceLoader.bdh()));
        this.logoPictureBox.InitialImage = null;
        this.logoPictureBox.Location = new System.Drawing.Point(0, 882);
        this.logoPictureBox.Name = StringTable.asp(1328321050);
        this.logoPictureBox.Size = new System.Drawing.Size(684, 35);
        this.logoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
        this.logoPictureBox.TabIndex = 135;
        this.logoPictureBox.TabStop = false;
        // 
        // receiveServerTextBox
        // 
        this.receiveServerTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.receiveServerTextBox.Location = new System.Drawing.Point(94, 73);
        this.receiveServerTextBox.Name = StringTable.asp(1328321132);
        this.receiveServerTextBox.Size = new System.Drawing.Size(227, 20);
        this.receiveServerTextBox.TabIndex = 4;
        // 
        // receiveServerLabel
        // 
        this.receiveServerLabel.AutoSize = true;
        this.receiveServerLabel.Location = new System.Drawing.Point(7, 77);
        this.receiveServerLabel.Name = StringTable.asp(1328321096);
        this.receiveServerLabel.Size = new System.Drawing.Size(38, 13);
        this.receiveServerLabel.TabIndex = 123;
        this.receiveServerLabel.Text = StringTable.asp(1328321095);
        // 
        // testConnectionButton
        // 
        this.testConnectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.testConnectionButton.Location = new System.Drawing.Point(6, 334);
        this.testConnectionButton.Name = StringTable.asp(1328321106);
        this.testConnectionButton.Size = new System.Drawing.Size(314, 25);
        this.testConnectionButton.TabIndex = 13;
        this.testConnectionButton.Text = StringTable.asp(1328321209);
        this.testConnectionButton.UseVisualStyleBackColor = true;
        this.testConnectionButton.Click += new System.EventHandler(this.TestConnectionButton_Click);
        // 
        // receivePortTextBox
        // 
        this.receivePortTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left)));
        this.receivePortTextBox.Location = new System.Drawing.Point(94, 100);
        this.receivePortTextBox.Name = StringTable.asp(1328321165);
        this.receivePortTextBox.Size = new System.Drawing.Size(58, 20);
        this.receivePortTextBox.TabIndex = 5;
        this.receivePortTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PortTextBox_KeyPress);
        // 
        // receivePortLabel
        // 
        this.receivePortLabel.AutoSize = true;
        this.receivePortLabel.Location = new System.Drawing.Point(7, 103);
        this.receivePortLabel.Name = StringTable.asp(1328321175);
        this.receivePortLabel.Size = new System.Drawing.Size(26, 13);
        this.receivePortLabel.TabIndex = 132;
        this.receivePortLabel.Text = StringTable.asp(1328321250);
        // 
        // resultsTextBox
        // 
        this.resultsTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.resultsTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.resultsTextBox.Location = new System.Drawing.Point(3, 30);
        this.resultsTextBox.Name = StringTable.asp(1328321279);
        this.resultsTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
        this.resultsTextBox.Size = new System.Drawing.Size(314, 831);
        this.resultsTextBox.TabIndex = 133;
        this.resultsTextBox.Text = string.Empty;
        // 
        // resultsLabel
        // 
        this.resultsLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.resultsLabel.Location = new System.Drawing.Point(4, 7);
        this.resultsLabel.Name = StringTable.asp(1328321216);
        this.resultsLabel.Size = new System.Drawing.Size(310, 20);
        this.resultsLabel.TabIndex = 134;
        this.resultsLabel.Text = StringTable.asp(1328321247);
        this.resultsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // receiveGroupBox
        // 
        this.receiveGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.receiveGroupBox.Controls.Add(this.receiveCloudLabel);
        this.receiveGroupBox.Controls.Add(this.receiveCloudComboBox);
        this.receiveGroupBox.Controls.Add(this.receiveGraphMailboxTextBox);
        this.receiveGroupBox.Controls.Add(this.receiveGraphMailboxLabel);
        this.receiveGroupBox.Controls.Add(this.receiveGraphSecretLabel);
        this.receiveGroupBox.Controls.Add(this.receiveLoginCheckBox);
        this.receiveGroupBox.Controls.Add(this.receiveGraphTenantLabel);
        this.receiveGroupBox.Controls.Add(this.receiveModeLabel);
        this.receiveGroupBox.Controls.Add(this.receiveGraphClientIdLabel);
        this.receiveGroupBox.Controls.Add(this.receiveGraphSecretTextBox);
        this.receiveGroupBox.Controls.Add(this.receiveModeComboBox);
        this.receiveGroupBox.Controls.Add(this.receiveGraphTenantTextBox);
        this.receiveGroupBox.Controls.Add(this.receiveUsernameLabel);
        this.receiveGroupBox.Controls.Add(this.receiveGraphClientIdTextBox);
        this.receiveGroupBox.Controls.Add(this.receivePasswordTextBox);
        this.receiveGroupBox.Controls.Add(this.receivePasswordLabel);
        this.receiveGroupBox.Controls.Add(this.receiveUsernameTextBox);
        this.receiveGroupBox.Controls.Add(this.testConnectionButton);
        this.receiveGroupBox.Controls.Add(this.receiveSecurityLabel);
        this.receiveGroupBox.Controls.Add(this.receiveSecurityComboBox);
        this.receiveGroupBox.Controls.Add(this.receiveServerLabel);
        this.receiveGroupBox.Controls.Add(this.receiveServerTextBox);
        this.receiveGroupBox.Controls.Add(this.receivePortLabel);
        this.receiveGroupBox.Controls.Add(this.receivePortTextBox);
        this.receiveGroupBox.Location = new System.Drawing.Point(3, 49);
        this.receiveGroupBox.Name = StringTable.asp(1328321838);
        this.receiveGroupBox.Size = new System.Drawing.Size(324, 365);
        this.receiveGroupBox.TabIndex = 167;
        this.receiveGroupBox.TabStop = false;
        this.receiveGroupBox.Text = StringTable.asp(1328321854);
        // 
        // receiveCloudLabel
        // 
        this.receiveCloudLabel.AutoSize = true;
        this.receiveCloudLabel.Location = new System.Drawing.Point(8, 22);
        this.receiveCloudLabel.Name = StringTable.asp(1328321823);
        this.receiveCloudLabel.Size = new System.Drawing.Size(80, 13);
        this.receiveCloudLabel.TabIndex = 218;
        this.receiveCloudLabel.Text = StringTable.asp(1328321898);
        // 
        // receiveCloudComboBox
        // 
        this.receiveCloudComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.receiveCloudComboBox.Enabled = false;
        this.receiveCloudComboBox.Items.AddRange(new object[] {
        StringTable.asp(1328320276),
        StringTable.asp(1328320355),
        StringTable.asp(1328320416),
        StringTable.asp(1328320399)});
        this.receiveCloudComboBox.Location = new System.Drawing.Point(94, 19);
        this.receiveCloudComboBox.MaxDropDownItems = 3;
        this.receiveCloudComboBox.Name = StringTable.asp(1328321905);
        this.receiveCloudComboBox.Size = new System.Drawing.Size(227, 21);
        this.receiveCloudComboBox.TabIndex = 2;
        // 
        // receiveGraphMailboxTextBox
        // 
        this.receiveGraphMailboxTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.receiveGraphMailboxTextBox.Location = new System.Drawing.Point(94, 309);
        this.receiveGraphMailboxTextBox.Margin = new System.Windows.Forms.Padding(2);
        this.receiveGraphMailboxTextBox.Name = StringTable.asp(1328321887);
        this.receiveGraphMailboxTextBox.Size = new System.Drawing.Size(226, 20);
        this.receiveGraphMailboxTextBox.TabIndex = 12;
        // 
        // receiveGraphMailboxLabel
        // 
        this.receiveGraphMailboxLabel.AutoSize = true;
        this.receiveGraphMailboxLabel.Location = new System.Drawing.Point(7, 312);
        this.receiveGraphMailboxLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.receiveGraphMailboxLabel.Name = StringTable.asp(1328321978);
        this.receiveGraphMailboxLabel.Size = new System.Drawing.Size(62, 13);
        this.receiveGraphMailboxLabel.TabIndex = 213;
        this.receiveGraphMailboxLabel.Text = StringTable.asp(1328321926);
        // 
        // receiveGraphSecretLabel
        // 
        this.receiveGraphSecretLabel.AutoSize = true;
        this.receiveGraphSecretLabel.Location = new System.Drawing.Point(6, 287);
        this.receiveGraphSecretLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.receiveGraphSecretLabel.Name = StringTable.asp(1328322024);
        this.receiveGraphSecretLabel.Size = new System.Drawing.Size(67, 13);
        this.receiveGraphSecretLabel.TabIndex = 212;
        this.receiveGraphSecretLabel.Text = StringTable.asp(1328321992);
        // 
        // receiveLoginCheckBox
        // 
        this.receiveLoginCheckBox.AutoSize = true;
        this.receiveLoginCheckBox.Location = new System.Drawing.Point(94, 159);
        this.receiveLoginCheckBox.Name = StringTable.asp(1328322012);
        this.receiveLoginCheckBox.Size = new System.Drawing.Size(94, 17);
        this.receiveLoginCheckBox.TabIndex = 6;
        this.receiveLoginCheckBox.Text = StringTable.asp(1328321587);
        this.receiveLoginCheckBox.UseVisualStyleBackColor = true;
        this.receiveLoginCheckBox.CheckStateChanged += new System.EventHandler(this.ReceiveLoginCheckBox_CheckStateChanged);
        // 
        // receiveGraphTenantLabel
        // 
        this.receiveGraphTenantLabel.AutoSize = true;
        this.receiveGraphTenantLabel.Location = new System.Drawing.Point(6, 262);
        this.receiveGraphTenantLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.receiveGraphTenantLabel.Name = StringTable.asp(1328321542);
        this.receiveGraphTenantLabel.Size = new System.Drawing.Size(55, 13);
        this.receiveGraphTenantLabel.TabIndex = 211;
        this.receiveGraphTenantLabel.Text = StringTable.asp(1328321634);
        // 
        // receiveModeLabel
        // 
        this.receiveModeLabel.AutoSize = true;
        this.receiveModeLabel.Location = new System.Drawing.Point(7, 50);
        this.receiveModeLabel.Name = StringTable.asp(1328321650);
        this.receiveModeLabel.Size = new System.Drawing.Size(46, 13);
        this.receiveModeLabel.TabIndex = 173;
        this.receiveModeLabel.Text = StringTable.asp(1328321600);
        // 
        // receiveGraphClientIdLabel
        // 
        this.receiveGraphClientIdLabel.AutoSize = true;
        this.receiveGraphClientIdLabel.Location = new System.Drawing.Point(6, 236);
        this.receiveGraphClientIdLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.receiveGraphClientIdLabel.Name = StringTable.asp(1328321617);
        this.receiveGraphClientIdLabel.Size = new System.Drawing.Size(47, 13);
        this.receiveGraphClientIdLabel.TabIndex = 210;
        this.receiveGraphClientIdLabel.Text = StringTable.asp(1328321725);
        // 
        // receiveGraphSecretTextBox
        // 
        this.receiveGraphSecretTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.receiveGraphSecretTextBox.Location = new System.Drawing.Point(94, 284);
        this.receiveGraphSecretTextBox.Margin = new System.Windows.Forms.Padding(2);
        this.receiveGraphSecretTextBox.Name = StringTable.asp(1328321677);
        this.receiveGraphSecretTextBox.PasswordChar = '*';
        this.receiveGraphSecretTextBox.Size = new System.Drawing.Size(226, 20);
        this.receiveGraphSecretTextBox.TabIndex = 11;
        // 
        // receiveModeComboBox
        // 
        this.receiveModeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.receiveModeComboBox.Items.AddRange(new object[] {
        StringTable.asp(1328321775),
        StringTable.asp(1328321784),
        StringTable.asp(1328321781),
        StringTable.asp(1328321752)});
        this.receiveModeComboBox.Location = new System.Drawing.Point(94, 46);
        this.receiveModeComboBox.MaxDropDownItems = 3;
        this.receiveModeComboBox.Name = StringTable.asp(1328322343);
        this.receiveModeComboBox.Size = new System.Drawing.Size(227, 21);
        this.receiveModeComboBox.TabIndex = 3;
        this.receiveModeComboBox.SelectedIndexChanged += new System.EventHandler(this.ReceiveModeComboBox_SelectedIndexChanged);
        // 
        // receiveGraphTenantTextBox
        // 
        this.receiveGraphTenantTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.receiveGraphTenantTextBox.Location = new System.Drawing.Point(94, 259);
        this.receiveGraphTenantTextBox.Margin = new System.Windows.Forms.Padding(2);
        this.receiveGraphTenantTextBox.Name = StringTable.asp(1328322306);
        this.receiveGraphTenantTextBox.Size = new System.Drawing.Size(226, 20);
        this.receiveGraphTenantTextBox.TabIndex = 10;
        // 
        // receiveUsernameLabel
        // 
        this.receiveUsernameLabel.AutoSize = true;
        this.receiveUsernameLabel.Location = new System.Drawing.Point(6, 186);
        this.receiveUsernameLabel.Name = StringTable.asp(1328322400);
        this.receiveUsernameLabel.Size = new System.Drawing.Size(55, 13);
        this.receiveUsernameLabel.TabIndex = 167;
        this.receiveUsernameLabel.Text = StringTable.asp(1328322431);
        // 
        // receiveGraphClientIdTextBox
        // 
        this.receiveGraphClientIdTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.receiveGraphClientIdTextBox.Location = new System.Drawing.Point(94, 234);
        this.receiveGraphClientIdTextBox.Margin = new System.Windows.Forms.Padding(2);
        this.receiveGraphClientIdTextBox.Name = StringTable.asp(1328322380);
        this.receiveGraphClientIdTextBox.Size = new System.Drawing.Size(226, 20);
        this.receiveGraphClientIdTextBox.TabIndex = 9;
        // 
        // receivePasswordTextBox
        // 
        this.receivePasswordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.receivePasswordTextBox.Enabled = false;
        this.receivePasswordTextBox.Location = new System.Drawing.Point(94, 208);
        this.receivePasswordTextBox.Name = StringTable.asp(1328322474);
        this.receivePasswordTextBox.PasswordChar = '*';
        this.receivePasswordTextBox.Size = new System.Drawing.Size(226, 20);
        this.receivePasswordTextBox.TabIndex = 8;
        // 
        // receivePasswordLabel
        // 
        this.receivePasswordLabel.AutoSize = true;
        this.receivePasswordLabel.Location = new System.Drawing.Point(6, 212);
        this.receivePasswordLabel.Name = StringTable.asp(1328322440);
        this.receivePasswordLabel.Size = new System.Drawing.Size(53, 13);
        this.receivePasswordLabel.TabIndex = 169;
        this.receivePasswordLabel.Text = StringTable.asp(1328322439);
        // 
        // receiveUsernameTextBox
        // 
        this.receiveUsernameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.receiveUsernameTextBox.Location = new System.Drawing.Point(94, 182);
        this.receiveUsernameTextBox.Name = StringTable.asp(1328322452);
        this.receiveUsernameTextBox.Size = new System.Drawing.Size(226, 20);
        this.receiveUsernameTextBox.TabIndex = 7;
        // 
        // receiveSecurityLabel
        // 
        this.receiveSecurityLabel.AutoSize = true;
        this.receiveSecurityLabel.Location = new System.Drawing.Point(6, 129);
        this.receiveSecurityLabel.Name = StringTable.asp(1328322546);
        this.receiveSecurityLabel.Size = new System.Drawing.Size(45, 13);
        this.receiveSecurityLabel.TabIndex = 171;
        this.receiveSecurityLabel.Text = StringTable.asp(1328322497);
        // 
        // receiveSecurityComboBox
        // 
        this.receiveSecurityComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.receiveSecurityComboBox.Items.AddRange(new object[] {
        StringTable.asp(1328322526),
        StringTable.asp(1328322080),
        StringTable.asp(1328322057)});
        this.receiveSecurityComboBox.Location = new System.Drawing.Point(94, 125);
        this.receiveSecurityComboBox.MaxDropDownItems = 3;
        this.receiveSecurityComboBox.Name = StringTable.asp(1328322078);
        this.receiveSecurityComboBox.Size = new System.Drawing.Size(227, 21);
        this.receiveSecurityComboBox.TabIndex = 5;
        // 
        // sendGroupBox
        // 
        this.sendGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendGroupBox.Controls.Add(this.sendCloudLabel);
        this.sendGroupBox.Controls.Add(this.sendCloudComboBox);
        this.sendGroupBox.Controls.Add(this.sendGraphSecretLabel);
        this.sendGroupBox.Controls.Add(this.sendLoginCheckBox);
        this.sendGroupBox.Controls.Add(this.sendEmailButton);
        this.sendGroupBox.Controls.Add(this.sendGraphTenantLabel);
        this.sendGroupBox.Controls.Add(this.sendBodyTextBox);
        this.sendGroupBox.Controls.Add(this.sendBodyLabel);
        this.sendGroupBox.Controls.Add(this.sendGraphClientIdLabel);
        this.sendGroupBox.Controls.Add(this.sendSubjectLabel);
        this.sendGroupBox.Controls.Add(this.sendGraphSecretTextBox);
        this.sendGroupBox.Controls.Add(this.sendToLabel);
        this.sendGroupBox.Controls.Add(this.sendToTextBox);
        this.sendGroupBox.Controls.Add(this.sendGraphTenantTextBox);
        this.sendGroupBox.Controls.Add(this.sendSubjectTextBox);
        this.sendGroupBox.Controls.Add(this.sendFromTextBox);
        this.sendGroupBox.Controls.Add(this.sendGraphClientIdTextBox);
        this.sendGroupBox.Controls.Add(this.sendFromLabel);
        this.sendGroupBox.Controls.Add(this.sendModeLabel);
        this.sendGroupBox.Controls.Add(this.sendModeComboBox);
        this.sendGroupBox.Controls.Add(this.sendUsernameLabel);
        this.sendGroupBox.Controls.Add(this.sendPasswordTextBox);
        this.sendGroupBox.Controls.Add(this.sendPasswordLabel);
        this.sendGroupBox.Controls.Add(this.sendUsernameTextBox);
        this.sendGroupBox.Controls.Add(this.sendSecurityLabel);
        this.sendGroupBox.Controls.Add(this.sendSecurityComboBox);
        this.sendGroupBox.Controls.Add(this.sendServerLabel);
        this.sendGroupBox.Controls.Add(this.sendServerTextBox);
        this.sendGroupBox.Controls.Add(this.sendPortLabel);
        this.sendGroupBox.Controls.Add(this.sendPortTextBox);
        this.sendGroupBox.Location = new System.Drawing.Point(3, 420);
        this.sendGroupBox.Name = StringTable.asp(1328322173);
        this.sendGroupBox.Size = new System.Drawing.Size(324, 442);
        this.sendGroupBox.TabIndex = 168;
        this.sendGroupBox.TabStop = false;
        this.sendGroupBox.Text = StringTable.asp(1328322125);
        // 
        // sendCloudLabel
        // 
        this.sendCloudLabel.AutoSize = true;
        this.sendCloudLabel.Location = new System.Drawing.Point(8, 26);
        this.sendCloudLabel.Name = StringTable.asp(1328322218);
        this.sendCloudLabel.Size = new System.Drawing.Size(80, 13);
        this.sendCloudLabel.TabIndex = 218;
        this.sendCloudLabel.Text = StringTable.asp(1328321898);
        // 
        // sendCloudComboBox
        // 
        this.sendCloudComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendCloudComboBox.Enabled = false;
        this.sendCloudComboBox.Items.AddRange(new object[] {
        StringTable.asp(1328320276),
        StringTable.asp(1328320355),
        StringTable.asp(1328320416),
        StringTable.asp(1328320399)});
        this.sendCloudComboBox.Location = new System.Drawing.Point(94, 22);
        this.sendCloudComboBox.MaxDropDownItems = 3;
        this.sendCloudComboBox.Name = StringTable.asp(1328322233);
        this.sendCloudComboBox.Size = new System.Drawing.Size(227, 21);
        this.sendCloudComboBox.TabIndex = 14;
        // 
        // sendGraphSecretLabel
        // 
        this.sendGraphSecretLabel.AutoSize = true;
        this.sendGraphSecretLabel.Location = new System.Drawing.Point(7, 287);
        this.sendGraphSecretLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.sendGraphSecretLabel.Name = StringTable.asp(1328322183);
        this.sendGraphSecretLabel.Size = new System.Drawing.Size(67, 13);
        this.sendGraphSecretLabel.TabIndex = 206;
        this.sendGraphSecretLabel.Text = StringTable.asp(1328321992);
        // 
        // sendLoginCheckBox
        // 
        this.sendLoginCheckBox.AutoSize = true;
        this.sendLoginCheckBox.Location = new System.Drawing.Point(93, 164);
        this.sendLoginCheckBox.Name = StringTable.asp(1328322279);
        this.sendLoginCheckBox.Size = new System.Drawing.Size(94, 17);
        this.sendLoginCheckBox.TabIndex = 19;
        this.sendLoginCheckBox.Text = StringTable.asp(1328321587);
        this.sendLoginCheckBox.UseVisualStyleBackColor = true;
        this.sendLoginCheckBox.CheckStateChanged += new System.EventHandler(this.SendLoginCheckBox_CheckStateChanged);
        // 
        // sendEmailButton
        // 
        this.sendEmailButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendEmailButton.Location = new System.Drawing.Point(6, 409);
        this.sendEmailButton.Name = StringTable.asp(1328322266);
        this.sendEmailButton.Size = new System.Drawing.Size(312, 25);
        this.sendEmailButton.TabIndex = 29;
        this.sendEmailButton.Text = StringTable.asp(1328322849);
        this.sendEmailButton.UseVisualStyleBackColor = true;
        this.sendEmailButton.Click += new System.EventHandler(this.SendEmailButton_Click);
        // 
        // sendGraphTenantLabel
        // 
        this.sendGraphTenantLabel.AutoSize = true;
        this.sendGraphTenantLabel.Location = new System.Drawing.Point(7, 265);
        this.sendGraphTenantLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.sendGraphTenantLabel.Name = StringTable.asp(1328322865);
        this.sendGraphTenantLabel.Size = new System.Drawing.Size(55, 13);
        this.sendGraphTenantLabel.TabIndex = 205;
        this.sendGraphTenantLabel.Text = StringTable.asp(1328321634);
        // 
        // sendBodyTextBox
        // 
        this.sendBodyTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendBodyTextBox.Enabled = false;
        this.sendBodyTextBox.Location = new System.Drawing.Point(94, 384);
        this.sendBodyTextBox.Name = StringTable.asp(1328322845);
        this.sendBodyTextBox.Size = new System.Drawing.Size(226, 20);
        this.sendBodyTextBox.TabIndex = 28;
        this.sendBodyTextBox.Text = StringTable.asp(1328322922);
        // 
        // sendBodyLabel
        // 
        this.sendBodyLabel.AutoSize = true;
        this.sendBodyLabel.Location = new System.Drawing.Point(7, 387);
        this.sendBodyLabel.Name = StringTable.asp(1328322886);
        this.sendBodyLabel.Size = new System.Drawing.Size(50, 13);
        this.sendBodyLabel.TabIndex = 201;
        this.sendBodyLabel.Text = StringTable.asp(1328322900);
        // 
        // sendGraphClientIdLabel
        // 
        this.sendGraphClientIdLabel.AutoSize = true;
        this.sendGraphClientIdLabel.Location = new System.Drawing.Point(7, 240);
        this.sendGraphClientIdLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.sendGraphClientIdLabel.Name = StringTable.asp(1328322978);
        this.sendGraphClientIdLabel.Size = new System.Drawing.Size(47, 13);
        this.sendGraphClientIdLabel.TabIndex = 204;
        this.sendGraphClientIdLabel.Text = StringTable.asp(1328321725);
        // 
        // sendSubjectLabel
        // 
        this.sendSubjectLabel.AutoSize = true;
        this.sendSubjectLabel.Location = new System.Drawing.Point(6, 361);
        this.sendSubjectLabel.Name = StringTable.asp(1328322958);
        this.sendSubjectLabel.Size = new System.Drawing.Size(43, 13);
        this.sendSubjectLabel.TabIndex = 199;
        this.sendSubjectLabel.Text = StringTable.asp(1328322972);
        // 
        // sendGraphSecretTextBox
        // 
        this.sendGraphSecretTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendGraphSecretTextBox.Location = new System.Drawing.Point(93, 284);
        this.sendGraphSecretTextBox.Margin = new System.Windows.Forms.Padding(2);
        this.sendGraphSecretTextBox.Name = StringTable.asp(1328323050);
        this.sendGraphSecretTextBox.PasswordChar = '*';
        this.sendGraphSecretTextBox.Size = new System.Drawing.Size(227, 20);
        this.sendGraphSecretTextBox.TabIndex = 24;
        // 
        // sendToLabel
        // 
        this.sendToLabel.AutoSize = true;
        this.sendToLabel.Location = new System.Drawing.Point(7, 335);
        this.sendToLabel.Name = StringTable.asp(1328323020);
        this.sendToLabel.Size = new System.Drawing.Size(20, 13);
        this.sendToLabel.TabIndex = 198;
        this.sendToLabel.Text = StringTable.asp(1328323034);
        // 
        // sendToTextBox
        // 
        this.sendToTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendToTextBox.Location = new System.Drawing.Point(94, 332);
        this.sendToTextBox.Name = StringTable.asp(1328323029);
        this.sendToTextBox.Size = new System.Drawing.Size(226, 20);
        this.sendToTextBox.TabIndex = 26;
        // 
        // sendGraphTenantTextBox
        // 
        this.sendGraphTenantTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendGraphTenantTextBox.Location = new System.Drawing.Point(93, 261);
        this.sendGraphTenantTextBox.Margin = new System.Windows.Forms.Padding(2);
        this.sendGraphTenantTextBox.Name = StringTable.asp(1328322621);
        this.sendGraphTenantTextBox.Size = new System.Drawing.Size(226, 20);
        this.sendGraphTenantTextBox.TabIndex = 23;
        // 
        // sendSubjectTextBox
        // 
        this.sendSubjectTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendSubjectTextBox.Enabled = false;
        this.sendSubjectTextBox.Location = new System.Drawing.Point(94, 358);
        this.sendSubjectTextBox.Name = StringTable.asp(1328322587);
        this.sendSubjectTextBox.Size = new System.Drawing.Size(226, 20);
        this.sendSubjectTextBox.TabIndex = 27;
        this.sendSubjectTextBox.Text = StringTable.asp(1328322667);
        // 
        // sendFromTextBox
        // 
        this.sendFromTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendFromTextBox.Location = new System.Drawing.Point(94, 308);
        this.sendFromTextBox.Name = StringTable.asp(1328322679);
        this.sendFromTextBox.Size = new System.Drawing.Size(226, 20);
        this.sendFromTextBox.TabIndex = 25;
        // 
        // sendGraphClientIdTextBox
        // 
        this.sendGraphClientIdTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendGraphClientIdTextBox.Location = new System.Drawing.Point(93, 239);
        this.sendGraphClientIdTextBox.Margin = new System.Windows.Forms.Padding(2);
        this.sendGraphClientIdTextBox.Name = StringTable.asp(1328322641);
        this.sendGraphClientIdTextBox.Size = new System.Drawing.Size(226, 20);
        this.sendGraphClientIdTextBox.TabIndex = 22;
        // 
        // sendFromLabel
        // 
        this.sendFromLabel.AutoSize = true;
        this.sendFromLabel.Location = new System.Drawing.Point(8, 310);
        this.sendFromLabel.Name = StringTable.asp(1328322751);
        this.sendFromLabel.Size = new System.Drawing.Size(30, 13);
        this.sendFromLabel.TabIndex = 196;
        this.sendFromLabel.Text = StringTable.asp(1328322701);
        // 
        // sendModeLabel
        // 
        this.sendModeLabel.AutoSize = true;
        this.sendModeLabel.Location = new System.Drawing.Point(7, 53);
        this.sendModeLabel.Name = StringTable.asp(1328322694);
        this.sendModeLabel.Size = new System.Drawing.Size(46, 13);
        this.sendModeLabel.TabIndex = 173;
        this.sendModeLabel.Text = StringTable.asp(1328321600);
        // 
        // sendModeComboBox
        // 
        this.sendModeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendModeComboBox.Items.AddRange(new object[] {
        StringTable.asp(1328322708),
        StringTable.asp(1328321781),
        StringTable.asp(1328321752)});
        this.sendModeComboBox.Location = new System.Drawing.Point(94, 51);
        this.sendModeComboBox.MaxDropDownItems = 3;
        this.sendModeComboBox.Name = StringTable.asp(1328322785);
        this.sendModeComboBox.Size = new System.Drawing.Size(225, 21);
        this.sendModeComboBox.TabIndex = 15;
        this.sendModeComboBox.SelectedIndexChanged += new System.EventHandler(this.SendModeComboBox_SelectedIndexChanged);
        // 
        // sendUsernameLabel
        // 
        this.sendUsernameLabel.AutoSize = true;
        this.sendUsernameLabel.Location = new System.Drawing.Point(7, 190);
        this.sendUsernameLabel.Name = StringTable.asp(1328322806);
        this.sendUsernameLabel.Size = new System.Drawing.Size(55, 13);
        this.sendUsernameLabel.TabIndex = 167;
        this.sendUsernameLabel.Text = StringTable.asp(1328322431);
        // 
        // sendPasswordTextBox
        // 
        this.sendPasswordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendPasswordTextBox.Location = new System.Drawing.Point(93, 213);
        this.sendPasswordTextBox.Name = StringTable.asp(1328322756);
        this.sendPasswordTextBox.PasswordChar = '*';
        this.sendPasswordTextBox.Size = new System.Drawing.Size(226, 20);
        this.sendPasswordTextBox.TabIndex = 21;
        // 
        // sendPasswordLabel
        // 
        this.sendPasswordLabel.AutoSize = true;
        this.sendPasswordLabel.Location = new System.Drawing.Point(7, 216);
        this.sendPasswordLabel.Name = StringTable.asp(1328323362);
        this.sendPasswordLabel.Size = new System.Drawing.Size(53, 13);
        this.sendPasswordLabel.TabIndex = 169;
        this.sendPasswordLabel.Text = StringTable.asp(1328322439);
        // 
        // sendUsernameTextBox
        // 
        this.sendUsernameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendUsernameTextBox.Location = new System.Drawing.Point(93, 187);
        this.sendUsernameTextBox.Name = StringTable.asp(1328323376);
        this.sendUsernameTextBox.Size = new System.Drawing.Size(226, 20);
        this.sendUsernameTextBox.TabIndex = 20;
        // 
        // sendSecurityLabel
        // 
        this.sendSecurityLabel.AutoSize = true;
        this.sendSecurityLabel.Location = new System.Drawing.Point(5, 132);
        this.sendSecurityLabel.Name = StringTable.asp(1328323358);
        this.sendSecurityLabel.Size = new System.Drawing.Size(45, 13);
        this.sendSecurityLabel.TabIndex = 171;
        this.sendSecurityLabel.Text = StringTable.asp(1328322497);
        // 
        // sendSecurityComboBox
        // 
        this.sendSecurityComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendSecurityComboBox.Items.AddRange(new object[] {
        StringTable.asp(1328322526),
        StringTable.asp(1328322080),
        StringTable.asp(1328322057)});
        this.sendSecurityComboBox.Location = new System.Drawing.Point(93, 130);
        this.sendSecurityComboBox.MaxDropDownItems = 3;
        this.sendSecurityComboBox.Name = StringTable.asp(1328323436);
        this.sendSecurityComboBox.Size = new System.Drawing.Size(225, 21);
        this.sendSecurityComboBox.TabIndex = 18;
        // 
        // sendServerLabel
        // 
        this.sendServerLabel.AutoSize = true;
        this.sendServerLabel.Location = new System.Drawing.Point(7, 80);
        this.sendServerLabel.Name = StringTable.asp(1328323402);
        this.sendServerLabel.Size = new System.Drawing.Size(38, 13);
        this.sendServerLabel.TabIndex = 123;
        this.sendServerLabel.Text = StringTable.asp(1328321095);
        // 
        // sendServerTextBox
        // 
        this.sendServerTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.sendServerTextBox.Location = new System.Drawing.Point(94, 78);
        this.sendServerTextBox.Name = StringTable.asp(1328323416);
        this.sendServerTextBox.Size = new System.Drawing.Size(225, 20);
        this.sendServerTextBox.TabIndex = 16;
        // 
        // sendPortLabel
        // 
        this.sendPortLabel.AutoSize = true;
        this.sendPortLabel.Location = new System.Drawing.Point(7, 106);
        this.sendPortLabel.Name = StringTable.asp(1328323492);
        this.sendPortLabel.Size = new System.Drawing.Size(26, 13);
        this.sendPortLabel.TabIndex = 132;
        this.sendPortLabel.Text = StringTable.asp(1328321250);
        // 
        // sendPortTextBox
        // 
        this.sendPortTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left)));
        this.sendPortTextBox.Location = new System.Drawing.Point(94, 104);
        this.sendPortTextBox.Name = StringTable.asp(1328323506);
        this.sendPortTextBox.Size = new System.Drawing.Size(58, 20);
        this.sendPortTextBox.TabIndex = 17;
        this.sendPortTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PortTextBox_KeyPress);
        // 
        // templateGroupBox
        // 
        this.templateGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.templateGroupBox.Controls.Add(this.templateComboBox);
        this.templateGroupBox.Location = new System.Drawing.Point(3, 3);
        this.templateGroupBox.Name = StringTable.asp(1328323484);
        this.templateGroupBox.Size = new System.Drawing.Size(324, 46);
        this.templateGroupBox.TabIndex = 169;
        this.templateGroupBox.TabStop = false;
        this.templateGroupBox.Text = StringTable.asp(1328323564);
        // 
        // templateComboBox
        // 
        this.templateComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.templateComboBox.FormattingEnabled = true;
        this.templateComboBox.Items.AddRange(new object[] {
        StringTable.asp(1328323520),
        StringTable.asp(1328323548),
        StringTable.asp(1328323129),
        StringTable.asp(1328323083),
        StringTable.asp(1328323101)});
        this.templateComboBox.Location = new System.Drawing.Point(82, 19);
        this.templateComboBox.Name = StringTable.asp(1328323169);
        this.templateComboBox.Size = new System.Drawing.Size(237, 21);
        this.templateComboBox.TabIndex = 1;
        this.templateComboBox.SelectedIndexChanged += new System.EventHandler(this.TemplateComboBox_SelectedIndexChanged);
        // 
        // mainSplitContainer
        // 
        this.mainSplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.mainSplitContainer.Location = new System.Drawing.Point(12, 12);
        this.mainSplitContainer.Name = StringTable.asp(1328323198);
        // 
        // mainSplitContainer.Panel1
        // 
        this.mainSplitContainer.Panel1.Controls.Add(this.controlPanel);
        // 
        // mainSplitContainer.Panel2
        // 
        this.mainSplitContainer.Panel2.Controls.Add(this.resultsTextBox);
        this.mainSplitContainer.Panel2.Controls.Add(this.resultsLabel);
        this.mainSplitContainer.Size = new System.Drawing.Size(660, 864);
        this.mainSplitContainer.SplitterDistance = 339;
        this.mainSplitContainer.TabIndex = 170;
        // 
        // controlPanel
        // 
        this.controlPanel.AutoScroll = true;
        this.controlPanel.Controls.Add(this.templateGroupBox);
        this.controlPanel.Controls.Add(this.sendGroupBox);
        this.controlPanel.Controls.Add(this.receiveGroupBox);
        this.controlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.controlPanel.Location = new System.Drawing.Point(0, 0);
        this.controlPanel.Name = StringTable.asp(1328323140);
        this.controlPanel.Size = new System.Drawing.Size(339, 864);
        this.controlPanel.TabIndex = 0;
        // 
        // MailTestForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(684, 917);
        this.Controls.Add(this.mainSplitContainer);
        this.Controls.Add(this.logoPictureBox);
        this.MaximumSize = new System.Drawing.Size(700, 1000000);
        this.Name = StringTable.asp(1328323240);
        this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
        this.Text = StringTable.asp(1328323239);
        ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
        this.receiveGroupBox.ResumeLayout(false);
        this.receiveGroupBox.PerformLayout();
        this.sendGroupBox.ResumeLayout(false);
        this.sendGroupBox.PerformLayout();
        this.templateGroupBox.ResumeLayout(false);
        this.mainSplitContainer.Panel1.ResumeLayout(false);
        this.mainSplitContainer.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
        this.mainSplitContainer.ResumeLayout(false);
        this.controlPanel.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
