<%@ Page AutoEventWireup="false" Inherits="csADOSnippet.CodeModeOle" %>
<asp:DataGrid id="DataGrid1" runat="server" />
