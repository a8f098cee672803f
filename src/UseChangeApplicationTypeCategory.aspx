<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:EditBox id="ebCategory" runat="server" Bind="ApplType.ApplicationTypeCategory.CategoryName" Method="OnCategoryPopup" />
<wx:NavigationBar id="nbChangeApplicationTypeCategory" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnSaveChangeApplicationTypeCategory" />
</wx:NavigationBar>
</form></body></html>
