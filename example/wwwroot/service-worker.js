// Does nothing but exist and take control, so that PrivezoUpdateDetector has a service worker to hear.
self.addEventListener('install', () => self.skipWaiting());
self.addEventListener('activate', event => event.waitUntil(self.clients.claim()));
