<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:GroupBox id="gbSearch" runat="server" Text="Search">
  <wx:EditBox id="ebCode" runat="server" />
  <wx:EditBox id="ebDesc" runat="server" />
  <wx:CheckBox id="cbEffectiveOnly" runat="server" Checked="true" />
</wx:GroupBox>
<wx:Grid id="gFilterCodePopup" runat="server" Bind="FilterCodeCollection" DataKey="Code" AddMethod="OnRowAdd" UpdateMethod="OnRowChange" DeleteMethod="OnRowDelete">
  <wx:GridColumn id="gcCode" runat="server" Text="Code" Bind="InspectionResult.Code" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="InspectionResult.Description" />
  <wx:GridColumn id="gcEffectiveDate" runat="server" Text="Effective" Bind="InspectionResult.EffectiveDate" />
  <wx:GridColumn id="gcExpireDate" runat="server" Text="Expires" Bind="InspectionResult.ExpireDate" />
</wx:Grid>
<wx:NavigationBar id="nbFilterCodePopup" runat="server">
  <wx:Button id="btnSearch" runat="server" Text="Search" PredefinedType="Search" Method="OnSearch" />
  <wx:Button id="btnSelect" runat="server" Text="Select" PredefinedType="Select" Method="OnSelect" />
  <wx:Button id="btnClear" runat="server" Text="Clear" PredefinedType="Clear" Method="OnClear" />
</wx:NavigationBar>
</form></body></html>
