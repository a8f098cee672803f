<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gridFeeTypeReview" runat="server" Bind="FeeType.ReviewTypes" DataKey="ReviewType.ReviewTypeKey" AddMethod="OnFeeReviewTypePopup">
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="ReviewType.ReviewTypeKey" />
  <wx:GridColumn id="gcCode" runat="server" Text="Review Type" Bind="ReviewType.Code" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="ReviewType.Description" />
</wx:Grid>
