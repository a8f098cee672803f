<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UsePermitsSystemSetup" %>
<html><body><form runat="server">
<wx:GroupBox id="GroupBox1" runat="server" Text="Budget Numbers">
  <wx:EditBox id="ebCashBudgetNo" runat="server" Bind="TemplateSetup.CashBudgetNo" />
  <wx:EditBox id="ebOverpaymentBudgetNo" runat="server" Bind="TemplateSetup.OverpaymentBudgetNo" />
  <wx:EditBox id="ebRevenueBudgetNo" runat="server" Bind="TemplateSetup.RevenueBudgetNo" />
</wx:GroupBox>
<wx:GroupBox id="GroupBox2" runat="server" Text="Property">
  <wx:DropDownBox id="dbPropertyOption" runat="server" Method="OnPropertyOptionSelect">
    <wx:DropDownItem id="address" runat="server" Text="Address" Value="Addresses" />
    <wx:DropDownItem id="parcel" runat="server" Text="Parcel" Value="Parcels" />
    <wx:DropDownItem id="property" runat="server" Text="Property" Value="Properties" />
    <wx:DropDownItem id="asset" runat="server" Text="Asset" Value="Assets" />
  </wx:DropDownBox>
  <wx:CheckBox id="cbEnableAsset" runat="server" Bind="TemplateSetup.EnableAsset" />
</wx:GroupBox>
<wx:GroupBox id="GroupBox3" runat="server" Text="Options">
  <wx:CheckBox id="ebAutoConfirm" runat="server" Bind="TemplateSetup.AutoConfirm" />
</wx:GroupBox>
<wx:NavigationBar id="nbUsePermitsSystemSetup" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnPermitsSetupSave" />
</wx:NavigationBar>
</form></body></html>
