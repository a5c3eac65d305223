using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

namespace csADOSnippet
{
	/// <summary>
	/// Code-behind page that reads the Contacts table through OLE DB, inserts one sample row, saves
	/// it back and shows every row in the grid.
	/// </summary>
	public class CodeModeOle : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.DataGrid DataGrid1;

		public CodeModeOle()
		{
			// Page_Init is attached in the constructor so InitializeComponent runs before Load,
			// and it is what wires up Page_Load.
			Page.Init += new System.EventHandler(Page_Init);
		}

		#region Web Form Designer generated code
		private void Page_Init(object sender, EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Create your connection
			OleDbConnection conn = new OleDbConnection(
				"Provider=Microsoft.Jet.OLEDB.4.0;Password=;User ID=Admin;Data Source=E:\\MCSDWebApps\\Chapter05\\Contacts.mdb;Mode=Share Deny None");

			// Create your Data Adapter and Fill a DataSet
			OleDbDataAdapter da = new OleDbDataAdapter(
				"select * from Contacts", conn);
			
			DataSet ds = new DataSet();
			
			da.Fill(ds, "Contacts");

			// Create your Command Builder to automate your Insert, Update, Delete	
			da.SelectCommand.CommandText = 
				"SELECT * FROM Contacts";

			// The builder creates the insert command from the SELECT text, and Update needs that
			// command for the added row.
			OleDbCommandBuilder cmdBuilder = new OleDbCommandBuilder(da);

			// Add the record to the file
			DataRow myRecord = ds.Tables["Contacts"].NewRow();
			// ContactID is fixed, so the record is added only while the table lacks it.
			myRecord["ContactID"] = 42;
			myRecord["FirstName"] = "Pat";
			myRecord["LastName"] = "Example";
			myRecord["WorkPhone"] = "(000) 555-0100";
			if (ds.Tables["Contacts"].Select("ContactID = 42").Length == 0)
				ds.Tables["Contacts"].Rows.Add(myRecord);

			// Persist dataset values
			da.Update(ds.Tables["Contacts"]);

			// Bind the DataGrid to a DataView
			DataGrid1.DataSource = ds.Tables["Contacts"].DefaultView;
			// The bound view already contains the new row, because it was added to the same table
			// before Update.
			DataGrid1.DataBind();
			
		}
	}
}
