/* The library's script: the functions that ComponentsProcessor and InteropProcessor call as
   "<LibraryName>.<Processor>.<Function>". The host loads it after Bootstrap's bundle, Tagify and
   flatpickr, with the library name on the tag:
   <script src="_content/NFTMarket.Customer.Web.Client.Razor/privezo.js" data-library="Privezo"></script> */
(() => {
    const name = document.currentScript.dataset.library;
    const lib = window[name] = window[name] || {};

    const make = (tag, cls, text) => {
        const el = document.createElement(tag);
        el.className = cls;
        if (text !== undefined) el.textContent = text;
        return el;
    };
    const words = s => (s || '').split(' ').filter(Boolean);
    // Bootstrap colour of each toast and alert type name that ComponentsProcessor sends.
    const colors = {
        successToast: 'success', infoToast: 'info', warningToast: 'warning', errorToast: 'danger',
        modalAlertSuccess: 'success', modalAlertInfo: 'info', modalAlertWarning: 'warning', modalAlertError: 'danger'
    };

    // The dropdown toggles carry data-bs-toggle="dropdown", so Bootstrap toggles the menu on the
    // same click that reaches DropdownToggle through Blazor. The state before the click is kept
    // here (on window, capturing, so ahead of Bootstrap's capturing listener on document), and
    // DropdownToggle sets the opposite of it after the click's other handlers have run, so the two
    // never cancel out, whatever their order.
    let lastToggleClick = null;
    window.addEventListener('click', e => {
        const toggle = e.target.closest?.('[data-bs-toggle="dropdown"]');
        lastToggleClick = toggle ? { el: toggle, wasOpen: toggle.classList.contains('show') } : null;
    }, true);

    let pageClass = '';

    lib.ComponentsProcessor = {
        ShowToast(type, message) {
            let box = document.getElementById('privezo-toasts');
            if (!box) {
                box = document.body.appendChild(make('div', 'toast-container position-fixed bottom-0 end-0 p-3'));
                box.id = 'privezo-toasts';
            }
            const toast = box.appendChild(make('div', `toast ${type} text-bg-${colors[type]} border-0`));
            toast.setAttribute('role', 'alert');
            const row = toast.appendChild(make('div', 'd-flex'));
            row.appendChild(make('div', 'toast-body', message));
            const close = row.appendChild(make('button', 'btn-close me-2 m-auto'));
            close.type = 'button';
            close.dataset.bsDismiss = 'toast';
            toast.addEventListener('hidden.bs.toast', () => toast.remove());
            new bootstrap.Toast(toast).show(); // hides itself after Bootstrap's 5 s
        },

        ShowAlertModal(type, message) {
            const modal = document.body.appendChild(make('div', `modal fade ${type}`));
            modal.tabIndex = -1;
            const content = modal.appendChild(make('div', 'modal-dialog modal-dialog-centered'))
                .appendChild(make('div', 'modal-content'));
            content.appendChild(make('div', `modal-header text-bg-${colors[type]}`))
                .appendChild(make('h5', 'modal-title', type.replace('modalAlert', '')));
            content.appendChild(make('div', 'modal-body', message));
            const ok = content.appendChild(make('div', 'modal-footer')).appendChild(make('button', 'btn btn-secondary', 'OK'));
            ok.type = 'button';
            ok.dataset.bsDismiss = 'modal';
            modal.addEventListener('hidden.bs.modal', () => modal.remove());
            new bootstrap.Modal(modal).show();
        },

        // el is PrivezoModalForm's div.modal. Only the component closes it (its close button and
        // CloseModal), so its IsOpened stays true to the screen: no closing by backdrop or Escape.
        CreateModal(el) {
            bootstrap.Modal.getOrCreateInstance(el, { backdrop: 'static', keyboard: false });
        },

        ToggleModal(isOpen, el) {
            const modal = bootstrap.Modal.getOrCreateInstance(el, { backdrop: 'static', keyboard: false });
            isOpen ? modal.show() : modal.hide();
        },

        // Reads the element's title (or data-bs-original-title when the title is empty).
        CreateTooltip(el) {
            bootstrap.Tooltip.getOrCreateInstance(el);
        },

        // el is the toggle (button, link or input) followed by its .dropdown-menu.
        DropdownToggle(el) {
            const open = lastToggleClick && lastToggleClick.el === el ? !lastToggleClick.wasOpen : !el.classList.contains('show');
            lastToggleClick = null;
            setTimeout(() => {
                const dropdown = bootstrap.Dropdown.getOrCreateInstance(el);
                open ? dropdown.show() : dropdown.hide();
            });
        },

        // el is the .accordion-collapse.collapse body; Bootstrap's CSS hides it without "show".
        AccordionToggle(el) {
            el.classList.toggle('show');
        },

        // el is the video-privezo element: a [data-play-pause] and a [data-mute] button and a video.
        // The classes "playing" and "muted" on it pick the icons (privezo.css). A play cut short
        // by a pause (a quick second click) is not an error.
        InitializeVideo(el) {
            if (!el?.querySelector) return; // the reference is unset when the tile did not render it
            const video = el.querySelector('video');
            el.querySelector('[data-play-pause]').addEventListener('click', () => video.paused ? video.play().catch(() => {}) : video.pause());
            el.querySelector('[data-mute]').addEventListener('click', () => video.muted = !video.muted);
            video.addEventListener('play', () => el.classList.add('playing'));
            video.addEventListener('pause', () => el.classList.remove('playing'));
            video.addEventListener('volumechange', () => el.classList.toggle('muted', video.muted));
        },

        // The input's value is already the JSON [{"value":..}] that Tagify reads; it is set again
        // from tags so that the two agree. Edits go back to the component that created the tags.
        CreateTags(el, tags, component) {
            el.value = JSON.stringify((tags || []).map(value => ({ value })));
            const tagify = new Tagify(el);
            tagify.on('change', () => component.invokeMethodAsync('TagOnSelectedTag',
                JSON.stringify(tagify.value.map(tag => ({ value: tag.value })))));
        },

        // flatpickr writes "2024-01-01 to 2024-01-31" into the input (a string for the binding) and
        // dispatches a bubbling change event on each pick, which Blazor's onchange binding reads.
        CreateDateRangePicker(inputId) {
            flatpickr(document.getElementById(inputId), { mode: 'range' });
        },

        ClickUpload(container) {
            container.querySelector('input[type=file]').click();
        }
    };

    lib.SiteProcessor = {
        // Called by the host at start-up to fill AppSettings.IsMobile.
        IsMobile() {
            return /Mobi|Android/i.test(navigator.userAgent);
        },

        ScrollToItem(id) {
            document.getElementById(id)?.scrollIntoView();
        },

        // True when any part of the element is on screen.
        IsInViewport(el) {
            if (!el?.getBoundingClientRect) return false;
            const rect = el.getBoundingClientRect();
            return rect.bottom > 0 && rect.right > 0 && rect.top < window.innerHeight && rect.left < window.innerWidth;
        },

        // el is the tile's .tile-media-preview-wrapper; it is called after every render of the tile.
        SetTileSize(el) {
            if (el?.style) el.style.height = el.offsetWidth + 'px';
        },

        // The filter sidebar is aside.sidebar-offcanvas--filter; "collapsed" hides its body (privezo.css).
        ToggleSidebarFilter() {
            document.querySelectorAll('.sidebar-offcanvas--filter').forEach(s => s.classList.toggle('collapsed'));
        },

        // The page's class goes on body, replacing the one the previous page set.
        SetPageClass(cls) {
            document.body.classList.remove(...words(pageClass));
            pageClass = cls;
            document.body.classList.add(...words(pageClass));
        },

        // Blazor gives invalid inputs the class "invalid".
        CheckForInvalid(form) {
            const field = form.querySelector('.invalid');
            if (field) {
                field.scrollIntoView({ block: 'center' });
                field.focus();
            }
        }
    };

    // The clipboard API is missing outside secure contexts and refuses when the page lacks focus;
    // then the text is copied through a selected textarea.
    lib.CopyClipboard = text => {
        const fallback = () => {
            const area = document.body.appendChild(make('textarea', 'position-fixed top-0 start-0 opacity-0'));
            area.value = text;
            area.select();
            document.execCommand('copy');
            area.remove();
        };
        return navigator.clipboard ? navigator.clipboard.writeText(text).catch(fallback) : fallback();
    };

    // Called by PrivezoUpdateDetector (not under the library name): tells it when the browser has
    // installed a new version of the site's service worker while an older one controls the page.
    window.registerForUpdate = async (caller, methodName) => {
        const registration = navigator.serviceWorker && await navigator.serviceWorker.getRegistration();
        registration?.addEventListener('updatefound', () => {
            const worker = registration.installing;
            worker.addEventListener('statechange', () => {
                if (worker.state === 'installed' && navigator.serviceWorker.controller) caller.invokeMethodAsync(methodName);
            });
        });
        return true;
    };
})();
