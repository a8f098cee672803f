<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:EditBox id="ebCatName" runat="server" Bind="ApplicationTypeCategory.CategoryName" Required="true" />
<wx:NavigationBar id="nbApplicationTypeCat" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnSaveCategory" />
</wx:NavigationBar>
</form></body></html>
