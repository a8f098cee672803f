<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseReviewDetailsAddOnEditor" %>
<html><body><form runat="server">
<wx:GroupBox id="Groupbox2" runat="server" Text="Detail Type">
  <wx:EditBox id="ReviewTypeEditBox" runat="server" Bind="ReviewDetailType.ReviewType.Code" Required="true" Method="OnCheckTypePopup" />
  <wx:EditBox id="ebDescription" runat="server" Bind="ReviewDetailType.Description" Required="true" />
  <wx:EditBox id="DetailPageEditBox" runat="server" Bind="ReviewDetailType.ClassName" />
  <wx:Button id="bSelectPage" runat="server" Text="Page" Method="OnPage" />
  <wx:EditBox id="ebProcessState" runat="server" Bind="ReviewDetailType.ReviewType.AddOnProcessState.Code" Enabled="false" />
  <wx:EditBox id="ebConditionFormula" runat="server" Bind="ReviewDetailType.AddOnConditionFormula.HandlerDisplayName" Method="OnDetailConditionFormulaPopup" />
  <wx:EditBox id="ebConditionFormulaKey" runat="server" Bind="ReviewDetailType.AddOnConditionFormula.HandlerKey" Visible="false" />
  <wx:EditBox id="ebEffectiveDate" runat="server" Bind="ReviewDetailType.EffectiveDate" />
  <wx:EditBox id="ebExpireDate" runat="server" Bind="ReviewDetailType.ExpireDate" />
</wx:GroupBox>
<wx:NavigationBar id="nbDetail" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnSaveDetailType" />
  <wx:Button id="btnCancel" runat="server" Text="Cancel" PredefinedType="Cancel" Method="OnRecordResultCancel" />
</wx:NavigationBar>
</form></body></html>
