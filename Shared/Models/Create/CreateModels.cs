using NFTMarket.Customer.Web.Shared.Enums;

namespace NFTMarket.Customer.Web.Shared.Models.Create
{
    public class CreateSingleModel
    {
        public string CollectionName { get; set; } = string.Empty;
        public CreateSingleStep1Model Step1 { get; set; } = new();
        public CreateSingleStep3Model Step3 { get; set; } = new();
    }

    public class CreateSingleStep1Model
    {
        public Blockchain? Blockchain { get; set; }
    }

    /// <summary>
    /// The uploaded asset of a new NFT.
    /// </summary>
    public class CreateSingleStep3Model
    {
        public NftItemCategory Category { get; set; }
        public string NftName { get; set; } = string.Empty;
        public string NftFileType { get; set; } = string.Empty;
        public string NftUrl { get; set; } = string.Empty;
        public string NftBlobName { get; set; } = string.Empty;
    }

    /// <summary>
    /// The answer of the mint-hash request. NftGuiId (sic) is the NFT's guid.
    /// </summary>
    public class NftSaveResultModel
    {
        public string NftGuiId { get; set; } = string.Empty;
        public string BuyersChoiceGuid { get; set; } = string.Empty;
        public string FromWalletAddress { get; set; } = string.Empty;
        public string ContractAddress { get; set; } = string.Empty;
        public string HashToSign { get; set; } = string.Empty;
    }

    public class NftMintedResultModel
    {
        public string NftGuid { get; set; } = string.Empty;
        public string TransactionHash { get; set; } = string.Empty;
        public string BuyersChoiceGuid { get; set; } = string.Empty;
    }

    public class NftSaveMintResultModel
    {
        public bool IsSuccess { get; set; }
        public string ListingGuid { get; set; } = string.Empty;
        public string NftGuid { get; set; } = string.Empty;
    }

    /// <summary>
    /// Progress of the purchase steps. Each Css property is the step's class: empty before it
    /// starts, "active" while it runs and "done" once it is finished.
    /// </summary>
    public class MintSteps
    {
        public bool IsWaitingOnWalletConfirmation { get; set; }
        public bool IsWaitingOnWalletConfirmationDone { get; set; }
        public bool IsCompletingMint { get; set; }
        public bool IsCompletingMintDone { get; set; }
        public bool IsSavingData { get; set; }
        public bool IsSavingDataDone { get; set; }

        public string IsWaitingOnWalletConfirmationCss => StepCss(IsWaitingOnWalletConfirmation, IsWaitingOnWalletConfirmationDone);
        public string IsSavingDataCss => StepCss(IsSavingData, IsSavingDataDone);

        private static string StepCss(bool isStarted, bool isDone) => isDone ? "done" : isStarted ? "active" : string.Empty;
    }
}
