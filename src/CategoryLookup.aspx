<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:Tree id="trCategories" runat="server">
  <wx:TreeNode id="Root" runat="server" Text="Root" />
</wx:Tree>
<wx:NavigationBar id="nbCategoryLookup" runat="server">
  <wx:Button id="btnSelect" runat="server" Text="Select" PredefinedType="Select" Method="OnSelect" />
  <wx:Button id="btnCancel" runat="server" Text="Cancel" PredefinedType="Cancel" Method="OnCancel" />
</wx:NavigationBar>
</form></body></html>
