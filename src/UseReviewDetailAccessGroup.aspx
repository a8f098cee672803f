<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:EditBox id="ebAccessGroupName" runat="server" Bind="ReviewDetailType.AccessItem.AccessName" Required="true" />
<wx:NavigationBar id="nbAccessGroup" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnSaveDetailAccessGroup" />
  <wx:Button id="btnCancel" runat="server" Text="Cancel" PredefinedType="Cancel" Method="OnRecordResultCancel" />
</wx:NavigationBar>
</form></body></html>
