using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace csADOSnippet
{
	/// <summary>
	/// SQL Server version of the OLE DB page: fill, insert one sample row, save, and bind.
	/// </summary>
	public class CodeMode : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.DataGrid DataGrid1;

		public CodeMode()
		{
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
			SqlConnection conn = new 
				SqlConnection("server=(local);database=Contacts;Trusted_Connection=yes");

			// Create your Data Adapter and Populate a DataSet

			SqlDataAdapter da= new SqlDataAdapter(
				"select * from Contacts",conn);

			DataSet ds = new DataSet();
			da.Fill(ds,"Contacts");

			//Bind the datagrid to a dataview
			DataGrid1.DataSource = ds.Tables["Contacts"].DefaultView;
			// The grid is bound here and bound again after Update, so this first binding gets
			// replaced by the second one.
			DataGrid1.DataBind();

         //Create your Command Builder to automate your Insert, Update, Delete        
			SqlCommandBuilder cmdBuilder = new SqlCommandBuilder(da);

			//Add the Record to the File
			DataRow myRecord = ds.Tables["Contacts"].NewRow();
			// Same fixed key as the OLE DB page, so it is added only while the table lacks it.
			myRecord["ContactID"] = 42;
			myRecord["FirstName"] = "Pat";
			myRecord["LastName"] = "Example";
			myRecord["WorkPhone"] = "(000) 555-0100";
			if (ds.Tables["Contacts"].Select("ContactID = 42").Length == 0)
				ds.Tables["Contacts"].Rows.Add(myRecord);

			//Persist Dataset Values
			da.Update(ds.Tables["Contacts"]);

			//Bind the datagrid to a dataview
			DataGrid1.DataSource = ds.Tables["Contacts"].DefaultView;
			// Rebinding after the insert makes the grid show the table including the added row.
			DataGrid1.DataBind();
			
		}

	}
}
