<%@ Page AutoEventWireup="false" Inherits="csADOSnippet.CodeMode" %>
<asp:DataGrid id="DataGrid1" runat="server" />
