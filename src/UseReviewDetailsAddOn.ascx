<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseReviewDetailsAddOn" %>
<wx:Grid id="gridReviewDetails" runat="server" Bind="ReviewDetailTypes" DataKey="ReviewDetailTypeKey" AddMethod="OnCreateReviewDetailType" SelectMethod="OnEditReviewDetailType" DeleteMethod="OnDeleteReviewDetailType">
  <wx:GridColumn id="gridColumn1" runat="server" Text="Key" Bind="ReviewDetailType.ReviewDetailTypeKey" Visible="false" />
  <wx:GridColumn id="gridColumn2" runat="server" Text="Review Type" Bind="ReviewDetailType.ReviewType.Code" />
  <wx:GridColumn id="gridColumn3" runat="server" Text="Description" Bind="ReviewDetailType.Description" />
  <wx:GridColumn id="gridColumn4" runat="server" Text="Page" Bind="ReviewDetailType.ClassName" />
  <wx:GridColumn id="gridColumn5" runat="server" Text="Milestone" Bind="ReviewDetailType.ReviewType.AddOnProcessState.Code" />
  <wx:GridColumn id="gcCondition" runat="server" Text="Condition" Bind="ReviewDetailType.AddOnConditionFormula.HandlerDisplayName" />
  <wx:GridColumn id="gcConditionKey" runat="server" Text="Condition key" Bind="ReviewDetailType.AddOnConditionFormula.HandlerKey" Visible="false" />
  <wx:GridColumn id="gridColumn6" runat="server" Text="Effective" Bind="ReviewDetailType.EffectiveDate" />
  <wx:GridColumn id="gridColumn7" runat="server" Text="Expires" Bind="ReviewDetailType.ExpireDate" />
</wx:Grid>
