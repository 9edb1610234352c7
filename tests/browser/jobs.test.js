// The script's jobs in the browser: the server stand-in hosts the example on 127.0.0.1, and
// Debian's headless Chromium drives it. Needs a build first (dotnet test or dotnet build).
const { test, before, after, beforeEach, afterEach } = require('node:test');
const assert = require('node:assert');
const { spawn } = require('node:child_process');
const path = require('node:path');
const { chromium } = require('playwright-core');

const base = 'http://127.0.0.1:5081/';
let server, browser, page, errors;

before(async () => {
    server = spawn('dotnet', ['run', '--no-build', '--project', path.join(__dirname, '../../stubs/MarketServer'), '--', '--urls', base], { stdio: 'ignore' });
    for (let i = 0; i < 60 && !(await fetch(base).then(r => r.ok, () => false)); i++) await new Promise(r => setTimeout(r, 1000));
    browser = await chromium.launch({ executablePath: '/usr/bin/chromium', args: ['--no-sandbox', '--disable-gpu', '--disable-quic', '--no-first-run', '--disable-background-networking', '--disable-component-update', '--disable-sync'] });
});
after(async () => { await browser?.close(); server?.kill(); });

beforeEach(async () => {
    page = await browser.newPage();
    errors = [];
    page.on('console', m => m.type() === 'error' && errors.push(m.text()));
    page.on('pageerror', e => errors.push(e.message));
});
afterEach(async () => {
    await page.close();
    assert.deepStrictEqual(errors, []);
});

async function open(installedWallets) {
    if (installedWallets) await page.addInitScript(v => localStorage.setItem('walletStandIn.installed', v), installedWallets);
    await page.goto(base);
    await page.locator('.tile').first().waitFor({ timeout: 60000 });
}

const modal = text => page.locator('.modal.show', { hasText: text });

test('terms modal opens, and Connect shows the toast', async () => {
    await open();
    await page.locator('button', { hasText: 'Open terms' }).click();
    const tos = modal('Terms of Service');
    await tos.locator('input[type=checkbox]').nth(0).check();
    await tos.locator('input[type=checkbox]').nth(1).check();
    await tos.locator('button', { hasText: 'Connect' }).click();
    await page.locator('#privezo-toasts .toast', { hasText: 'Terms agreed' }).waitFor();
    await tos.waitFor({ state: 'hidden' });
});

test('a menu opens on one click', async () => {
    await open();
    await page.locator('[data-bs-toggle=dropdown]', { hasText: 'Community' }).click();
    await page.locator('.dropdown-menu.show', { hasText: 'Forms' }).waitFor();
});

test('tags reach the grid search', async () => {
    await open();
    await page.getByText('Tags', { exact: true }).click();
    await page.locator('.sidebar-tags .tagify__input').fill('sketch');
    await page.keyboard.press('Enter');
    await page.locator('.sidebar-tags button', { hasText: 'Apply' }).click();
    await page.waitForURL(/tags=sketch/);
    await page.getByText('1 results', { exact: true }).waitFor();
});

test('the date range input takes a range', async () => {
    await open();
    const input = page.locator('.privezo-datetime-range');
    await input.click();
    const day = n => page.locator('.flatpickr-calendar.open .flatpickr-day:not(.prevMonthDay):not(.nextMonthDay)').nth(n);
    await day(2).click();
    await day(9).click();
    assert.match(await input.inputValue(), /^\d{4}-\d\d-\d\d to \d{4}-\d\d-\d\d$/);
});

test('a card plays its video', async () => {
    await open();
    const player = page.locator('video-privezo').first();
    await player.locator('[data-play-pause]').click();
    await page.waitForFunction(el => el.classList.contains('playing'), await player.elementHandle());
});

test('the page scrolls to the #fragment of its address', async () => {
    // Records where the element stood right after the library's ScrollToItem ran (with reduced
    // motion, so Bootstrap's smooth scrolling does not delay it).
    await page.emulateMedia({ reducedMotion: 'reduce' });
    await page.addInitScript(() => document.addEventListener('DOMContentLoaded', () => {
        const scroll = Privezo.SiteProcessor.ScrollToItem;
        Privezo.SiteProcessor.ScrollToItem = id => { scroll(id); window.scrolled = [id, Math.round(document.getElementById(id).getBoundingClientRect().top)]; };
    }));
    await page.goto(base + '#forms');
    await page.waitForFunction(() => window.scrolled);
    assert.deepStrictEqual(await page.evaluate(() => window.scrolled), ['forms', 0]);
});

for (const [item, wallets] of [['Field Notes', 'Rabet,MetaMask'], ['Glass Harbor', 'MetaMask']]) {
    test(`the stand-in wallets sign the purchase of ${item}`, async () => {
        await open(wallets);
        await page.locator('.tile', { hasText: item }).locator('button', { hasText: 'Buy Now' }).click();
        await modal('Complete Checkout').locator('button', { hasText: 'Buy Now' }).click();
        await modal(`You bought ${item}`).waitFor({ timeout: 15000 });
    });
}
