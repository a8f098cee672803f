<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseContractorLicenseGroupAddOn" %>
<html><body><form runat="server">
<wx:GroupBox id="GroupBox1" runat="server" Text="Required Licenses">
  <wx:EditBox id="EBDescription" runat="server" Bind="LicenseGroup.Description" Required="true" />
  <wx:EditBox id="EBAddOnProcessState" runat="server" Bind="LicenseGroup.AddOnProcessState.Code" Method="ProcessStatePopup" />
  <wx:EditBox id="EBAddOnConditionFormula" runat="server" Bind="LicenseGroup.AddOnConditionFormula.HandlerDisplayName" Method="OnContractorLicenseConditionFormulaPopup" />
  <wx:EditBox id="EBEffectiveDate" runat="server" Bind="LicenseGroup.EffectiveDate" />
  <wx:EditBox id="EBExpireDate" runat="server" Bind="LicenseGroup.ExpireDate" />
</wx:GroupBox>
<wx:Grid id="gLicenseGroupTypes" runat="server" Bind="LicenseGroup.LicenseGroupTypes" DataKey="LicenseGroupTypeKey" AddMethod="OnContractorLicenseTypeAdd" UpdateMethod="OnContractorLicenseTypeChange" DeleteMethod="OnContractorLicenseTypeDelete">
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="LicenseGroupTypeKey" Visible="false" />
  <wx:GridColumn id="GDColContractorLicenseType" runat="server" Text="License Type" Bind="ContractorLicenseType.Code" />
  <wx:GridColumn id="GDColGroupNumber" runat="server" Text="Group" Bind="GroupNumber" />
</wx:Grid>
<wx:HTMLComments id="HTMLCComments" runat="server" Bind="LicenseGroup.Comments" />
<wx:NavigationBar id="NBUseContractorLicenseGroup" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnSaveLicenseGroup" />
  <wx:Button id="btnClose" runat="server" Text="Close" PredefinedType="Close" Method="OnLicenseGroupClose" />
</wx:NavigationBar>
</form></body></html>
