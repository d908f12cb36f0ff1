#!/usr/bin/env bash
# The mail test tool's peers on 127.0.0.1, from Debian's packages, for the test user mailtest
# (password mailtest), whose mail sits in ~/Maildir:
#   dovecot  IMAP 143 and POP3 110 with login;
#   socat    IMAP 1143 without login (dovecot's imap run for mailtest, which greets PREAUTH);
#   postfix  SMTP 25 without login and 587 with login (checked by dovecot), delivering into ~/Maildir.
# Usage: servers.sh start|stop. Start configures on every run and leaves a running server running.
set -euo pipefail
SUDO=; [ "$(id -u)" = 0 ] || SUDO=sudo
socat_pid=/run/mailtest-socat.pid
if [ "${1:-start}" = stop ]; then
  $SUDO postfix stop 2>/dev/null || true
  $SUDO doveadm stop 2>/dev/null || true
  { [ -f $socat_pid ] && $SUDO kill "$(cat $socat_pid)"; } 2>/dev/null || true; $SUDO rm -f $socat_pid
  exit 0
fi
id mailtest >/dev/null 2>&1 || $SUDO useradd -m -s /usr/sbin/nologin mailtest
echo mailtest:mailtest | $SUDO chpasswd
$SUDO tee /etc/dovecot/local.conf >/dev/null <<'CONF'
listen = 127.0.0.1
protocols = imap pop3
disable_plaintext_auth = no
mail_location = maildir:~/Maildir
namespace inbox {
  separator = /
}
service auth {
  unix_listener /var/spool/postfix/private/auth {
    mode = 0660
    user = postfix
    group = postfix
  }
}
CONF
$SUDO postconf -e inet_interfaces=127.0.0.1 inet_protocols=ipv4 myhostname=localhost \
  'mydestination=localhost, localhost.localdomain' home_mailbox=Maildir/ \
  smtpd_sasl_type=dovecot smtpd_sasl_path=private/auth
$SUDO postconf -M 'submission/inet=submission inet n - n - - smtpd'
$SUDO postconf -P submission/inet/smtpd_sasl_auth_enable=yes \
  submission/inet/smtpd_client_restrictions=permit_sasl_authenticated,reject
$SUDO postconf -F '*/*/chroot=n'
$SUDO newaliases
$SUDO doveconf -n >/dev/null # shows a configuration error, which stops here
# dovecot's master keeps the stream it was started with: give it none, so a pipe reading this ends.
if $SUDO doveadm service status >/dev/null 2>&1; then $SUDO doveadm reload; else $SUDO dovecot </dev/null >/dev/null 2>&1; fi
if $SUDO postfix status 2>/dev/null; then $SUDO postfix reload; else $SUDO postfix start; fi
if ! { [ -f $socat_pid ] && $SUDO kill -0 "$(cat $socat_pid)" 2>/dev/null; }; then
  $SUDO socat TCP-LISTEN:1143,bind=127.0.0.1,reuseaddr,fork EXEC:'/usr/lib/dovecot/imap -u mailtest',pipes </dev/null >/dev/null 2>&1 &
  echo $! | $SUDO tee $socat_pid >/dev/null
fi
# A small folder tree: Archive, and Archive/2024 holding one message.
if ! $SUDO doveadm mailbox list -u mailtest | grep -qx Archive/2024; then
  $SUDO doveadm mailbox create -u mailtest -s Archive Archive/2024
  printf 'From: mailtest@localhost\nSubject: kept\n\nkept\n' | $SUDO doveadm save -u mailtest -m Archive/2024
fi
