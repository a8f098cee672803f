<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicationTypeData" %>
<html><body><form runat="server">
<wx:GroupBox id="GroupBox1" runat="server" Text="Application Type">
  <wx:EditBox id="ebApplicationType" runat="server" Bind="ApplType.ApplicationType" Required="true" />
  <wx:EditBox id="ebDescription" runat="server" Bind="ApplType.Description" />
  <wx:EditBox id="ebCategory" runat="server" Bind="ApplType.ApplicationTypeCategory.CategoryName" Method="OnCategoryPopup" Visible="false" />
  <wx:EditBox id="ebAPNoPrefix" runat="server" />
  <wx:EditBox id="ebEffectiveDate" runat="server" Bind="ApplType.EffectiveDate" />
  <wx:EditBox id="ebExpireDate" runat="server" Bind="ApplType.ExpireDate" />
  <wx:EditBox id="ebExpireDateFormula" runat="server" Bind="ApplType.ExpirationDateFormula.HandlerDisplayName" Method="OnExpireDateFormulaPopup" />
  <wx:EditBox id="ebExpDateFormulaHidden" runat="server" Bind="ApplType.ExpirationDateFormula.HandlerKey" Visible="false" />
  <wx:DropDownBox id="ddbDPDisplayLevel" runat="server" Bind="ApplType.DynamicPORTALDisplayLevel">
    <wx:DropDownItem runat="server" Text="None" Value="None" />
    <wx:DropDownItem runat="server" Text="All" Value="All" />
  </wx:DropDownBox>
  <wx:CheckBox id="cbAutoFill" runat="server" Bind="ApplType.AutoFill" />
  <wx:CheckBox id="Checkbox1" runat="server" Bind="ApplType.UseEstimation" />
  <wx:EditBox id="ebBillType" runat="server" Bind="BillType.Name" Method="OnBillTypePopup" Visible="false" />
  <wx:DropDownBox id="ddlBillType" runat="server" Visible="false" />
  <wx:DropDownBox id="ddbAccountType" runat="server" Bind="ApplType.AccountTypeConfiguration" Visible="false">
    <wx:DropDownItem runat="server" Text="None" Value="None" />
    <wx:DropDownItem runat="server" Text="Parcel Access" Value="ParcelAccess" />
  </wx:DropDownBox>
  <wx:DropDownBox id="ddbRespAccountHolder" runat="server" Bind="ApplType.RespAccountHolder" DefaultValue="Applicant">
    <wx:DropDownItem runat="server" Text="Applicant" Value="Applicant" />
    <wx:DropDownItem runat="server" Text="Owner" Value="Owner" />
    <wx:DropDownItem runat="server" Text="Contractor" Value="Contractor" />
  </wx:DropDownBox>
</wx:GroupBox>
<wx:GroupBox id="gbStdOpProc" runat="server" Text="Standard Operating Procedure">
  <wx:HTMLComments id="htmlcStdOpProc" runat="server" />
</wx:GroupBox>
<wx:NavigationBar id="nbCreateUseApplType" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnSaveApplicationType" />
</wx:NavigationBar>
</form></body></html>
