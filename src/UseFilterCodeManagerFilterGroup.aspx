<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:GroupBox id="gbGroup" runat="server" Text="Filter Group">
  <wx:EditBox id="ebGroupName" runat="server" Bind="FilterGroup.Name" Required="true" />
  <wx:EditBox id="ebDescription" runat="server" Bind="FilterGroup.Description" />
  <wx:CheckBox id="cbShowAll" runat="server" Bind="FilterGroup.ShowAllCode" />
</wx:GroupBox>
<wx:NavigationBar id="nbFilterGroup" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnCreateGroupSave" />
</wx:NavigationBar>
</form></body></html>
