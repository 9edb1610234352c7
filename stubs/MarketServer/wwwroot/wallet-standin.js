/* STAND-IN for the browser wallets Rabet, Freighter, xBull, WalletConnect and MetaMask: they are
   browser extensions and phone apps (devices) that can't be had here. This script answers the
   library's wallet calls in their place, holding one account per chain, the same accounts that the
   server stand-in's default user owns, and signs what it is given so that the server stand-in can
   check that the signed transaction is the one it issued:
   - Stellar (Rabet, Freighter, xBull, WalletConnect): GEUM5NEQXINJBBVCZGINXUSJUV3JOXY7TZ2PS3NQSVDL5QX7PBD3CKGO;
     a signed transaction is  xdr + "." + sha256hex(account + "|" + xdr).
   - Ethereum and Polygon (MetaMask, one address on both, chain ids 0x1 and 0x89):
     0x9592f857576c4ea0aa6401e8252028c2a8b97a3d; eth_sendTransaction sends on the chain that the
     wallet is switched to (Ethereum until SwitchToChain) and answers the transaction hash
     "0x" + sha256hex(chainId + "|" + from + "|" + data), or a JSON-RPC error when "from" is
     another account.
   Sign-in messages are signed the same way as transactions.

   Which wallets are installed (IsInstalled, IsUnlocked) is read on each call from local storage:
   a comma-separated list of Rabet, Freighter, XBull, WalletConnect, MetaMask; when unset, all are
   installed. In the browser's console, for example:
     localStorage.setItem("walletStandIn.installed", "Freighter,MetaMask")  // exactly one Stellar wallet: it is used at once
     localStorage.setItem("walletStandIn.installed", "Rabet,Freighter,XBull,MetaMask")  // the buyer chooses a wallet
     localStorage.removeItem("walletStandIn.installed")  // all installed again
   An installed wallet is also unlocked. The client asks no installed question of WalletConnect,
   so its name changes nothing there.

   Loaded by the host page with the library name: <script src="wallet-standin.js" data-library="Privezo"></script> */
(() => {
    const name = document.currentScript.dataset.library;
    const lib = window[name] = window[name] || {};

    const stellarAccount = 'GEUM5NEQXINJBBVCZGINXUSJUV3JOXY7TZ2PS3NQSVDL5QX7PBD3CKGO';
    const evmAccount = '0x9592f857576c4ea0aa6401e8252028c2a8b97a3d';
    let evmChainId = '0x1';

    const installed = wallet => (localStorage.getItem('walletStandIn.installed') ?? 'Rabet,Freighter,XBull,WalletConnect,MetaMask')
        .split(',').map(s => s.trim()).includes(wallet);
    const sha256hex = async text => Array.from(new Uint8Array(await crypto.subtle.digest('SHA-256', new TextEncoder().encode(text))))
        .map(b => b.toString(16).padStart(2, '0')).join('');
    const signStellar = async xdr => xdr + '.' + await sha256hex(stellarAccount + '|' + xdr);

    const stellarWallet = wallet => ({
        IsInstalled: () => installed(wallet),
        IsUnlocked: () => installed(wallet),
        Connect: () => stellarAccount,
        Sign: signStellar,
        SignIn: signStellar
    });

    lib.RabetProcessor = stellarWallet('Rabet');
    lib.FreighterProcessor = stellarWallet('Freighter');
    lib.XBullProcessor = stellarWallet('XBull');

    lib.WalletConnProc = {
        Connect: () => {},
        ReadPublicKey: () => stellarAccount,
        SignStellar: signStellar,
        SignInStellar: signStellar
    };

    lib.MetamaskProcessor = {
        IsInstalled: () => installed('MetaMask'),
        Connect: () => evmAccount,
        // json: {"id":..,"jsonrpc":"2.0","method":"eth_sendTransaction","params":[{"from","to","data","value"}],"from":..}
        async Send(json) {
            const request = JSON.parse(json);
            const tx = request.params[0];
            const from = tx.from.toLowerCase();
            const response = { jsonrpc: '2.0', id: request.id };
            if (from === evmAccount) {
                response.result = '0x' + await sha256hex(evmChainId + '|' + from + '|' + tx.data);
            } else {
                response.error = { code: 4100, message: 'The requested account has not been authorized by the wallet.' };
            }
            return JSON.stringify(response);
        },
        SignIn: async message => '0x' + await sha256hex(evmAccount + '|' + message),
        SwitchToChain(chainId) {
            if (chainId !== '0x1' && chainId !== '0x89') return false;
            evmChainId = chainId;
            return true;
        }
    };
})();
